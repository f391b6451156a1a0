/*
 * Keeps a global name-to-Material registry and a fluent builder that edits a copy of a material
 * before optionally registering it.
 */
using UnityEngine;
using System.Collections.Generic;

public static class MaterialManager {
	//table
	private static Dictionary<string, Material> materialDict = new Dictionary<string, Material>();
	//not repeat
	public static void add(string materialName, Material targetMaterial) {
		// The first material registered under a name is kept, and later adds with that name are
		// ignored.
		if(!materialDict.ContainsKey(materialName)) {
			materialDict.Add(materialName, targetMaterial);
		}
	}

	public static Material get(string materialName) {
		if(materialDict.ContainsKey(materialName)) {
			return materialDict[materialName];
		}
		else {
			return null; 
		}
	}

	public class MaterialBuilder {
		private Material material;
		private bool alphaChanged = false;
		private float _alpha = -1.0f;

		private MaterialBuilder(Material origin) {
			// Work happens on a copy, so the material passed to create is left unchanged.
			material = new Material(origin);
		}

		public static MaterialBuilder create(Material material) {
			return new MaterialBuilder(material);
		}

		public MaterialBuilder mainTexture(Texture tex) {
			material.mainTexture = tex;
			return this;
		}	

		public MaterialBuilder color(Color color) {
			material.SetColor("_Color", color);
			return this;
		}

		public MaterialBuilder alpha(float v) {
			_alpha = v;
			alphaChanged = true;
			return this;
		}

		public MaterialBuilder AddToMaterialManager(string name) {
			MaterialManager.add(name, getMaterial ());
			return this;
		}

		public Material getMaterial() {
			// Alpha set through alpha() is applied here, after any color() call, so it overrides
			// that color's alpha; clearing the flag applies it only once.
			if (alphaChanged) {
				alphaChanged = false;
				Color color = material.color;
				color.a = _alpha;
				material.color = color;
			}
			return material;
		}
	}
}
