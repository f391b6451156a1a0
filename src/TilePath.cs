/*
 * Builds twelve shared materials (four tile directions by correct, wrong and dim styles),
 * registers them by string key in MaterialManager, and swaps a tile's material by direction and
 * state. Awake registers the materials once, from the first instance's textures and colors. After
 * that, show, dim and hide change the tile's state, and updateDisplay maps that state to a key.
 */
using UnityEngine;
using System;

public class TilePath : MonoBehaviour
{
	
	/// <summary>
	/// One texture per direction; Awake uses each as the main texture for that direction's three
	/// materials.
	/// </summary>
	[Serializable]
	public class TileTexture
	{
		public Texture rightTexture;
		public Texture downTexture;
		public Texture downRightTexture;
		public Texture originTexture;
	}
	
	/// <summary>
	/// Each value's int (0 to 3) indexes the MaterialKey arrays, so this order must match the array
	/// order.
	/// </summary>
	public enum DIRECTION
	{
		RIGHT = 0,
		DOWN = (RIGHT+1),
		DOWN_RIGHT = (DOWN+1),
		ORIGIN = (DOWN_RIGHT+1),		
	}
	
	public static class MaterialKey
	{
		public static string[] CORRECT = new string[4] {
			"tilepath.correct.right",
			"tilepath.correct.down",
			"tilepath.correct.downright",
			"tilepath.correct.origin",
		};
		
		public static string[] WRONG = new string[4] {
			"tilepath.wrong.right",
			"tilepath.wrong.down",
			"tilepath.wrong.downright",
			"tilepath.wrong.origin"	
		};
		
		public static string[] DIM = new string[4] {
			"tilepath.dim.right",
			"tilepath.dim.down",
			"tilepath.dim.downright",
			"tilepath.dim.origin"			
		};
		
		/// <summary>
		/// This refers to the same array as DIM, so dimmed wrong tiles get the same materials as
		/// dimmed correct ones.
		/// </summary>
		public static string[] DIM_INCORRECT = DIM;
	}
	
	/// <summary>
	/// This is static, so only the first TilePath to run Awake registers materials; later
	/// instances' textures and colors are ignored.
	/// </summary>
	static bool initializeMaterial = true;
	public TileTexture tileTexture;
	/// <summary>
	/// Applied only while building the wrong and dim materials in Awake, so changing them
	/// afterwards has no effect.
	/// </summary>
	public Color wrongColor = Color.gray;
	public Color dimColor = new Color32(200, 200, 200, 255);
	
	void Awake()
	{
		if (initializeMaterial) {
			initializeMaterial = false;
			
			// Each builder starts from this renderer's material, sets one main texture and
			// optionally a tint, then stores the result under its key.
			MaterialManager.MaterialBuilder.create(this.renderer.material).
				mainTexture(this.tileTexture.rightTexture).
					AddToMaterialManager(TilePath.MaterialKey.CORRECT[(int)DIRECTION.RIGHT]);
			
			MaterialManager.MaterialBuilder.create(this.renderer.material).
				mainTexture(this.tileTexture.downTexture).
					AddToMaterialManager(TilePath.MaterialKey.CORRECT[(int)DIRECTION.DOWN]);
			
			MaterialManager.MaterialBuilder.create(this.renderer.material).
				mainTexture(this.tileTexture.downRightTexture).
					AddToMaterialManager(TilePath.MaterialKey.CORRECT[(int)DIRECTION.DOWN_RIGHT]);
			
			MaterialManager.MaterialBuilder.create(this.renderer.material).
				mainTexture(this.tileTexture.originTexture).
					AddToMaterialManager(TilePath.MaterialKey.CORRECT[(int)DIRECTION.ORIGIN]);
			
			//wrong
			MaterialManager.MaterialBuilder.create(this.renderer.material).
				mainTexture(this.tileTexture.rightTexture).color(wrongColor).
					AddToMaterialManager(TilePath.MaterialKey.WRONG[(int)DIRECTION.RIGHT]);
			
			MaterialManager.MaterialBuilder.create(this.renderer.material).
				mainTexture(this.tileTexture.downTexture).color(wrongColor).
					AddToMaterialManager(TilePath.MaterialKey.WRONG[(int)DIRECTION.DOWN]);
			
			MaterialManager.MaterialBuilder.create(this.renderer.material).
				mainTexture(this.tileTexture.downRightTexture).color(wrongColor).
					AddToMaterialManager(TilePath.MaterialKey.WRONG[(int)DIRECTION.DOWN_RIGHT]);
			
			MaterialManager.MaterialBuilder.create(this.renderer.material).
				mainTexture(this.tileTexture.originTexture).color(wrongColor).
					AddToMaterialManager(TilePath.MaterialKey.WRONG[(int)DIRECTION.ORIGIN]);			
			
			//dim
			MaterialManager.MaterialBuilder.create(this.renderer.material).
				mainTexture(this.tileTexture.rightTexture).color(dimColor).
					AddToMaterialManager(TilePath.MaterialKey.DIM[(int)DIRECTION.RIGHT]);
			
			MaterialManager.MaterialBuilder.create(this.renderer.material).
				mainTexture(this.tileTexture.downTexture).color(dimColor).
					AddToMaterialManager(TilePath.MaterialKey.DIM[(int)DIRECTION.DOWN]);
			
			MaterialManager.MaterialBuilder.create(this.renderer.material).
				mainTexture(this.tileTexture.downRightTexture).color(dimColor).
					AddToMaterialManager(TilePath.MaterialKey.DIM[(int)DIRECTION.DOWN_RIGHT]);
			
			MaterialManager.MaterialBuilder.create(this.renderer.material).
				mainTexture(this.tileTexture.originTexture).color(dimColor).
					AddToMaterialManager(TilePath.MaterialKey.DIM[(int)DIRECTION.ORIGIN]);
		}	
	}
	
	void Start()
	{
		
	}

	/// <summary>
	/// Before any show call, di is RIGHT (enum default 0), so calling dim first shows a right tile.
	/// </summary>
	private DIRECTION di;
	private bool isCorrect = true;
	private bool isDim = false;
	
	/// <summary>
	/// State is set before updateDisplay picks the material, and the object is activated only after
	/// the material is in place.
	/// </summary>
	public void show(DIRECTION direction, bool isCorrect = true, bool isDim = false)
	{
		di = direction;
		this.isCorrect = isCorrect;
		this.isDim = isDim;		
		updateDisplay();

		this.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Keeps the direction and correctness from the last show and changes only the dim state.
	/// </summary>
	public void dim(bool isDim = true)
	{
		this.isDim = isDim;
		updateDisplay();
	}

	public void hide()
	{
		this.gameObject.SetActive(false);
	}
	
	private void updateDisplay()
	{
		// Captured before the swap, so the tween below can start from the old material's color.
		Color tempColor = this.renderer.sharedMaterial.color;
		
		if (isDim) {
			if (isCorrect) {
				this.renderer.material 
					= MaterialManager.get(TilePath.MaterialKey.DIM[(int)di]);
			} else {
				this.renderer.material
					= MaterialManager.get(TilePath.MaterialKey.DIM_INCORRECT[(int)di]);
			}

			// Runs only when dimming; undimming switches to the new material with no tween.
			MaterialTween.ColorFrom(this.renderer.sharedMaterial, tempColor, 0.1f, 0f);
		} else {
			if (isCorrect) {
				this.renderer.material 
					= MaterialManager.get(TilePath.MaterialKey.CORRECT[(int)di]);
			} else {
				this.renderer.material
					= MaterialManager.get(TilePath.MaterialKey.WRONG[(int)di]);
			}
		}		

	}
}
