using UnityEngine;

/// <summary>
/// Names two app markets, Google Play and Amazon Appstore, as zero and one.
/// </summary>
public enum UniRateMarketType { GooglePlay = 0, AmazonAppstore = 1 }
