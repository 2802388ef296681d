/*
 * Loads each skin's texture from Resources under the skin name in its data. Keeps it by skin id,
 * so later calls for that id reuse it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace engine.data
{
	/// <summary>
	/// Skin textures, loaded once each.
	/// </summary>
	public sealed class TextureCacheHolder
	{
		private static TextureCacheHolder _instance;
		private readonly Dictionary<int, Texture> _skins = new Dictionary<int, Texture>();

		public static TextureCacheHolder Get { get { return _instance ?? (_instance = new TextureCacheHolder()); } }

		public Texture GetTextureBySkinId(int skinId)
		{
			Texture texture;
			if (!_skins.TryGetValue(skinId, out texture))
			{
				var skin = SkinStorageData.Get.GetObjectByKey(skinId);
				texture = Resources.Load<Texture>(ImageDefinitions.PathToSkins + "/" + skin.skinName);
				// A failed load is stored as null too, so that id gets no second Resources lookup.
				_skins[skinId] = texture;
			}
			return texture;
		}
	}
}
