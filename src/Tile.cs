using UnityEngine;

public class Tile : MonoBehaviour 
{
	/** axis keys for the appearing animation */
	static string[] MOVE_KEY = new string[]{"x","y"};

	/** color matirial */
	private static Color[] myColors;

	/** for animation */
	public static Material[] material;
	public static Material[] partialMaterial;

	/** attributes */
	private int number; // number displayed in tile
	private int x,y; // position

	/** for initialization, called only once at the beginning*/
	private void Awake()
	{
		// Colours and materials are static, so only the first tile's Awake creates them and all
		// tiles share them.
		if(myColors == null) // if colors not defined
		{
			myColors = new Color[5] // 5 colors
			{
				ColorConverter.HexToColor("FF4444"),
				ColorConverter.HexToColor("33B5E5"),
				ColorConverter.HexToColor("FFBB33"),
				ColorConverter.HexToColor("99CC00"),
				ColorConverter.HexToColor("AA66CC"),
			};
		}

		if(material == null) // construct if not created
		{
			// set main material
			Material mainMaterial = new Material (renderer.material);
			
			//set material group
			material = new Material[6];
			// Index 0 is the uncoloured material and 1 to 5 are the numbered colours, so a tile
			// number must be 0 to 5.
			partialMaterial = new Material[6];
			material [0] = mainMaterial;
			partialMaterial [0] = new Material (mainMaterial);
			Color color = partialMaterial [0].color; // partial material
			// Selected tiles use 30% alpha.
			color.a = 0.3f; partialMaterial [0].color = color;
			
			// set other display materials
			for(int i=0;i<5;++i)
			{
				material[i+1] = new Material(mainMaterial);
				material[i+1].SetColor("_Color",myColors[i]);
				partialMaterial[i+1] = new Material (material[i+1]);
				color = partialMaterial [i + 1].color; // partial material
				color.a = 0.3f; partialMaterial [i + 1].color = color;
			}
		}
	}

	/** for animation, called only once when the object instantiated */
	private void Start()
	{		
		// Random axis, duration 0.2 to 0.5 seconds and delay 0.1 to 0.3 seconds keep tiles from
		// appearing in step.
		iTween.ScaleFrom( gameObject, iTween.Hash(MOVE_KEY[Random.Range(0,2)],0,"time",Random.Range(0.2f,0.5f),"delay",Random.Range(0.1f,0.3f)));
	}

	/**
	 * set number
	 */
	public void setNumber(int p_number)
	{
		number = p_number; // set number
		setColor (p_number); // set corresponding color
	}

	/** 
	 * get number
	 */
	public int getNumber()
	{
		return number;
	}

	/**
	 * set color
	 */
	public void setColor(int p_number)
	{
		renderer.material = material[p_number]; // set corresponding material
	}

	/**
	 * set corresponding position
	 */
	public void setPosition(int p_x,int p_y)
	{
		x = p_x; y = p_y; // set position
	}

	/** get position x */
	public int getPositionX()
	{
		return x;
	}

	/** get position y */
	public int getPositionY()
	{
		return y;
	}

	/** switch on select state */
	public void selected()
	{
		// Uses the stored number, so setNumber must run before selection changes.
		renderer.material = partialMaterial [number]; // set partial
	}

	/** switch off select state */
	public void deselected()
	{
		renderer.material = material [number]; // set full
	}
}
