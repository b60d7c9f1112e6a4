// Stand-in for the Unity engine: LayerMask and the project's layer names.
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		/// The project's layers by index: Unity's built-ins, then the game's own from 8.
		private static readonly string[] s_names = {
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Player", "Obstacle", "Roll", "Wall", "Popup", "Stopper", "Fader",
		};

		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

		/// -1 for an unknown name.
		public static int NameToLayer(string name) {
			return string.IsNullOrEmpty(name) ? -1 : Array.IndexOf(s_names, name);
		}

		/// Empty for an unnamed layer.
		public static string LayerToName(int layer) {
			return layer >= 0 && layer < s_names.Length ? s_names[layer] : "";
		}
	}
}
