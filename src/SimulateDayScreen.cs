using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Play/Controller")]
    public class SimulateDayScreen : MonoBehaviour
    {
        [SerializeField]
        private GameObject _returnToColonyButton;

        [SerializeField]
        private FeedbackScroller _feedback;

        [SerializeField]
        private Transform _movingAntNest;

        public FeedbackScroller Feedback { get { return _feedback; } }

        private void OnEnable()
        {
            WeatherEffects.UpdateWeatherVisualization();
        }

        private void Update()
        {
            // The return button is hidden for as long as events are simulating.
            _returnToColonyButton.SetActive(!Game.EventSimulator.IsSimulatingEvents);
            UpdateAntNestPosition();
        }

        private void UpdateAntNestPosition()
        {
            Player player = Player.Current;

            // Nest height follows log10 of NestSize over twice WinningAntCount. With 100 winning
            // ants the top nest size is 200: a nest of 50 gives -134, 100 gives about -15, and 200
            // or more gives 104.
            float topNestSize = Game.Model.WinningAntCount * 2;
            float nestSize = player.Resources.NestSize;
            float loScale = nestSize / topNestSize;
            // Distance in decades from 50 to the top nest size, so a nest of 50 maps to the
            // bottom. A top nest size of exactly 50 makes this 0 and the division undefined.
            float absLoScale = Mathf.Abs(Mathf.Log10(50 / topNestSize));
            // A nest of 0 or less would give an undefined log, so it maps straight to the bottom.
            float verticalAlphaLerp = Mathf.Clamp01(loScale > 0 ? (Mathf.Log10(loScale) + absLoScale) / absLoScale : 0);

            float moveTargetY0 = -134;
            float moveTargetY1 = 104;
            float moveTargetYDelta = moveTargetY1 - moveTargetY0;

            Vector3 antNestPos = _movingAntNest.localPosition;
            antNestPos.y = moveTargetY0 + moveTargetYDelta*verticalAlphaLerp;
            _movingAntNest.localPosition = antNestPos;
        }
    }
}
