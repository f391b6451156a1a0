/*
 * Shows a stage button's state by swapping its background material and switching a lock icon and a
 * tick icon on or off, on top of the base text update. The first button to wake builds every
 * shared material once and registers it with MaterialManager under a string key; after that, this
 * and every later button only fetch materials by key. refresh reads the menu item stored by
 * setMenuItem, derives a status from it, and then picks the background, the icons and the label's
 * visibility for that status.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageMenuButton : MenuButton 
{
	/// <summary>
	/// NONE shows the level background with its label, LOCKED hides the label behind the lock icon,
	/// and FINISHED shows the tick icon on the finished background.
	/// </summary>
	public enum STATUS
	{
		NONE = 0,
		LOCKED = 1,
		FINISHED = 2
	}

	/// <summary>
	/// Material keys; the static constructor fills both level maps with an entry for each level
	/// listed there, including Unknown.
	/// </summary>
	public static class MaterialKey
	{
		public static Dictionary<GameLevel.Level,string> BACKGROUND;
		public static Dictionary<GameLevel.Level,string> FINISHED_BACKGROUND;
		public static string LOCK_BACKGROUND = "stagemenu.bg.lock";
		public static string LOCK = "stagemenu.lock";
		public static string TICK = "stagemenu.tick";
		public static string UNKNOWN_BACKGROUND = "stagemenu.bg.back";

		static MaterialKey()
		{
			BACKGROUND = new Dictionary<GameLevel.Level, string> ();
			BACKGROUND.Add (GameLevel.Level.Tutorial, "stagemenu.bg.tutorial");
			BACKGROUND.Add (GameLevel.Level.Beginner, "stagemenu.bg.beginner");
			BACKGROUND.Add (GameLevel.Level.Intermediate, "stagemenu.bg.intermediate");
			BACKGROUND.Add (GameLevel.Level.Expert, "stagemenu.bg.expert");
			BACKGROUND.Add (GameLevel.Level.Geek, "stagemenu.bg.geek");
			BACKGROUND.Add (GameLevel.Level.Unknown, "stagemenu.bg.unknown");

			FINISHED_BACKGROUND = new Dictionary<GameLevel.Level, string> ();
			FINISHED_BACKGROUND.Add (GameLevel.Level.Tutorial, "stagemenu.finishedbg.tutorial");
			FINISHED_BACKGROUND.Add (GameLevel.Level.Beginner, "stagemenu.finishedbg.beginner");
			FINISHED_BACKGROUND.Add (GameLevel.Level.Intermediate, "stagemenu.finishedbg.intermediate");
			FINISHED_BACKGROUND.Add (GameLevel.Level.Expert, "stagemenu.finishedbg.expert");
			FINISHED_BACKGROUND.Add (GameLevel.Level.Geek, "stagemenu.finishedbg.geek");
			FINISHED_BACKGROUND.Add (GameLevel.Level.Unknown, "stagemenu.finishedbg.unknown");
		}
	}

	/** display textures */
	public Texture lockTexture; // texture for lock icon
	public Texture tickTexture; // texture for tick icon	
	
	/// <summary>
	/// Static, so all buttons share one flag and the build below runs on the first Awake only; it
	/// is cleared before building so it is never repeated.
	/// </summary>
	private static bool needCreateMaterials = true; // a static variable to denote if materials still need creating
	private GameObject lockIcon; // lock icon display
	private GameObject finishIcon; // finished icon display
	
	private STATUS status; // button status
	
	/** for initialization */
	protected override void Awake()
	{
		base.Awake();
		
		lockIcon = transform.Find("LockIcon").gameObject;
		finishIcon = transform.Find("FinishedIcon").gameObject;
		
		// Each material below starts from this first button's own background or icon material and
		// gets a tint or texture, so every button later shares what this one built.
		if(needCreateMaterials)
		{
			needCreateMaterials = false;

			// colors for main background
			Color[] backgroundColors = new Color[5] 
			{
				new Color32(175, 208, 71, 255), // tutorial
				new Color32(243, 197, 105, 255), // beginner
				new Color32(107, 193, 224, 255), // intermediate
				new Color32(243, 118, 116, 255), // expert
				new Color32(186, 140, 207, 255) // geek
			};

			// colors for finishied background
			Color[] finishedColors = new Color[5] 
			{
				new Color32(103, 180, 58, 255), // tutorial
				new Color32(229, 169, 49, 255), // beginner
				new Color32(98, 159, 195, 255), // intermediate
				new Color32(244, 70, 70, 255), // expert
				new Color32(167, 103, 207, 255) // geek
			};

			// The colour arrays are indexed 0 to 4 in Tutorial, Beginner, Intermediate, Expert,
			// Geek order, matching the level keys used here; reordering one side alone gives a
			// level the wrong colour.
			MaterialManager.MaterialBuilder.create (renderer.material)
				.color(backgroundColors[0])
				.AddToMaterialManager (MaterialKey.BACKGROUND[GameLevel.Level.Tutorial]);

			MaterialManager.MaterialBuilder.create (renderer.material)
				.color(backgroundColors[1])
				.AddToMaterialManager (MaterialKey.BACKGROUND[GameLevel.Level.Beginner]);

			MaterialManager.MaterialBuilder.create (renderer.material)
				.color(backgroundColors[2])
				.AddToMaterialManager (MaterialKey.BACKGROUND[GameLevel.Level.Intermediate]);

			MaterialManager.MaterialBuilder.create (renderer.material)
				.color(backgroundColors[3])
				.AddToMaterialManager (MaterialKey.BACKGROUND[GameLevel.Level.Expert]);

			MaterialManager.MaterialBuilder.create (renderer.material)
				.color(backgroundColors[4])
				.AddToMaterialManager (MaterialKey.BACKGROUND[GameLevel.Level.Geek]);

			MaterialManager.MaterialBuilder.create (renderer.material)
				.color(finishedColors[0])
				.AddToMaterialManager (MaterialKey.FINISHED_BACKGROUND[GameLevel.Level.Tutorial]);
			
			MaterialManager.MaterialBuilder.create (renderer.material)
				.color(finishedColors[1])
				.AddToMaterialManager (MaterialKey.FINISHED_BACKGROUND[GameLevel.Level.Beginner]);
			
			MaterialManager.MaterialBuilder.create (renderer.material)
				.color(finishedColors[2])
				.AddToMaterialManager (MaterialKey.FINISHED_BACKGROUND[GameLevel.Level.Intermediate]);
			
			MaterialManager.MaterialBuilder.create (renderer.material)
				.color(finishedColors[3])
				.AddToMaterialManager (MaterialKey.FINISHED_BACKGROUND[GameLevel.Level.Expert]);
			
			MaterialManager.MaterialBuilder.create (renderer.material)
				.color(finishedColors[4])
				.AddToMaterialManager (MaterialKey.FINISHED_BACKGROUND[GameLevel.Level.Geek]);
			
			MaterialManager.MaterialBuilder.create (renderer.material)
				.color(new Color32(200, 200, 200, 255))
				.AddToMaterialManager (MaterialKey.LOCK_BACKGROUND);

			MaterialManager.MaterialBuilder.create (renderer.material)
				.color(new Color32(100, 100, 100, 255))
				.AddToMaterialManager (MaterialKey.UNKNOWN_BACKGROUND);

			// The lock icon is drawn with the lock texture at 0.78 alpha, so the grey locked
			// background shows through it.
			MaterialManager.MaterialBuilder.create (lockIcon.renderer.material)
				.mainTexture(lockTexture)
				.alpha(0.78f)
				.AddToMaterialManager (MaterialKey.LOCK);

			MaterialManager.MaterialBuilder.create (finishIcon.renderer.material)
				.mainTexture(tickTexture)
				.AddToMaterialManager (MaterialKey.TICK);
			}
		
		// Every button starts with the locked background; the icon materials are set here so that
		// refresh only has to switch the icons on or off.
		renderer.material = MaterialManager.get (MaterialKey.LOCK_BACKGROUND);
		lockIcon.renderer.material = MaterialManager.get (MaterialKey.LOCK);
		finishIcon.renderer.material = MaterialManager.get (MaterialKey.TICK);
		displayText.color = Color.white;
	}
	
	private void Start()
	{

	}
	
	public override void refresh()
	{
		base.refresh();

		// Status changes only for stage items; for any other item it keeps its previous value,
		// which is NONE unless set before, since NONE is 0.
		if(menuItem is MenuController.StageMenuItem)
		{
			MenuController.StageMenuItem item = menuItem as MenuController.StageMenuItem;	
			// Active is checked first, so an item that is both active and not unlocked is still
			// shown as FINISHED.
			if(item.isActive())
			{
				status = STATUS.FINISHED;
			}
			else if(!item.isUnlocked())
			{
				status = STATUS.LOCKED;
			}
			else
			{
				status = STATUS.NONE;
			}
		}

		switch(status)
		{
		case STATUS.NONE:
			// A non-stage item with status NONE has no level, so it gets the neutral unknown
			// background.
			if(menuItem is MenuController.StageMenuItem) // if a level menu item
			{
				renderer.material = MaterialManager.get (MaterialKey.BACKGROUND[(menuItem as MenuController.StageMenuItem).level]);
			}
			else
			{
				renderer.material = MaterialManager.get (MaterialKey.UNKNOWN_BACKGROUND);
			}
			lockIcon.SetActive(false);
			finishIcon.SetActive(false);
			displayText.gameObject.SetActive(true);
			break;
		case STATUS.LOCKED:
			renderer.material = MaterialManager.get (MaterialKey.LOCK_BACKGROUND);
			lockIcon.SetActive(true);
			finishIcon.SetActive(false);
			// The label is hidden so that only the lock icon shows on a locked stage.
			displayText.gameObject.SetActive(false);
			break;
		case STATUS.FINISHED:
			// The finished background is looked up by the level of the stage item, which is cast
			// again here.
			renderer.material = MaterialManager.get (MaterialKey.FINISHED_BACKGROUND[(menuItem as MenuController.StageMenuItem).level]);
			lockIcon.SetActive(false);
			finishIcon.SetActive(true);
			displayText.gameObject.SetActive(true);
			break;
		}
	}

}
