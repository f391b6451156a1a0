using UnityEngine;

public class MenuButton : MonoBehaviour 
{
	/** user's data */
	protected MenuController.MenuItem menuItem;
	protected TextMesh displayText;

	/* for initialization */
	protected virtual void Awake()
	{
		displayText = transform.Find("DisplayText").GetComponent <TextMesh>();
	}

	public void setMenuItem(MenuController.MenuItem p_item)
	{
		menuItem = p_item;
		
		// Items with no action (null) keep the Touchable's own tap setup untouched.
		if(menuItem.onTap() != null) // dynamic action
		{
			Touchable tObj = GetComponent<Touchable>();
			// Taps are routed to the menu controller, with the item itself passed as the
			// parameter.
			tObj.target = App.Manager<MenuController>.instance.gameObject; // set contact target
			tObj.onTapOverride = p_item.onTap(); // overide onTap function
			tObj.param = p_item;
		}
		refresh();
	}
	
	public virtual void refresh()
	{
		displayText.text = menuItem.ToString();
		displayText.renderer.material.color = menuItem.color;
		// A fontSize of zero means keep the size set on the TextMesh.
		if(menuItem.size != 0)
		{
			displayText.fontSize = menuItem.size;
		}		
	}
}
