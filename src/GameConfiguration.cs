/*
 * Holds the serialized settings that Game.InitConfiguration instantiates once: the rule model, the
 * simulation and GUI prefabs, the startup music and its loop flag.
 */
using AntWar.Model;
using UnityEngine;

namespace AntWar {
	[AddComponentMenu("AntWar/System/Game Configuration")]
	public sealed class GameConfiguration : MonoBehaviour {
		public AntSystemModel model;
		public GameObject gameSystemPrefab;
		public GameObject guiPrefab;
		public AudioClip music;
		public bool loopMusic = true;
		[SerializeField]public bool allowInAppPurchases;
	}
}
