using UnityEngine;

public class QuestionTile : MonoBehaviour 
{
	/** display textures */
	public Texture normalTexture; // default texture
	public Texture correctTexture; // correct texture
	public Texture wrongTexture; // wrong texture

	/** display objects */
	private static bool needCreateMaterials = true;  // a static variable to denote if materials still need creating
	private GameObject answerDisplay; // display for answer part
	private GameObject wrongDisplay; // display for wrong part

	private Color textColor = ColorConverter.HexToColor("FFFFFF"); // color for question and right answer
	private Color answerWrongColor = ColorConverter.HexToColor("F26060"); // color for wrong answer
	private Color dimColor = new Color( 0.8f, 0.8f, 0.8f ); // color for dim
	private bool defaultJudgement = true; // boolean to denote if it's right

	/** data */
	protected int number; // question number
	protected int position; // position in sequence
	private bool isDim; // if question number dim
	private bool isSelected; // if selected
	private bool needUpdate; // if need update

	/** for initialization */
	private void Start()
	{
		answerDisplay = transform.Find("AnswerDisplay").gameObject;
		wrongDisplay = transform.Find("WrongDisplay").gameObject;
		
		if(needCreateMaterials)
		{
			needCreateMaterials = false;
			
			// Entry i is the colour for question and answer number i+1; index 0 keeps the base
			// material's colour.
			Color[] myColors = new Color[5] 
			{
				new Color32(255, 68, 68, 255), 
				new Color32(51, 181, 229, 255), 
				new Color32(255, 187, 51, 255), 
				new Color32(153, 204, 0, 255), 
				new Color32(170, 102, 204, 255)
			};

			Material normalMaterial = MaterialManager.MaterialBuilder.create(renderer.material)
				.mainTexture(normalTexture)
				.AddToMaterialManager(MaterialKey.QUESTION[0])
				.getMaterial();
				
			Material corMaterial = MaterialManager.MaterialBuilder.create(answerDisplay.renderer.material)
				.mainTexture(correctTexture)				
				.color(textColor)
				.AddToMaterialManager(MaterialKey.ANSWER[0])
				.getMaterial();
			
			// Fills keys 1 to 5, so numbers and positions used with QUESTION or ANSWER must be 0
			// to 5.
			for(int i=0; i<5; ++i)
			{
				MaterialManager.MaterialBuilder.create(normalMaterial)
					.color(myColors[i])
					.AddToMaterialManager(MaterialKey.QUESTION[i+1]);
		
				MaterialManager.MaterialBuilder.create(corMaterial)
					.color(myColors[i])
					.AddToMaterialManager(MaterialKey.ANSWER[i+1]);
			}
					
			/** materials for wrong display */
			Material wrongMaterial= MaterialManager.MaterialBuilder.create(wrongDisplay.renderer.material)
				.mainTexture(wrongTexture)
				.color(answerWrongColor)
				.AddToMaterialManager(MaterialKey.WRONG)
				.getMaterial();
			
			// Dim wrong mark is the red wrong material at 40% alpha.
			MaterialManager.MaterialBuilder.create(wrongMaterial)
				.alpha(0.4f)
				.AddToMaterialManager (MaterialKey.WRONG_DIM);

			/** material for dim */
			MaterialManager.MaterialBuilder.create(answerDisplay.renderer.material)
				.mainTexture(correctTexture)	
				.color (dimColor)
				.AddToMaterialManager (MaterialKey.ANSWER_DIM);
		}
		
		// Starts with the uncoloured material until setNumber marks the tile for update.
		renderer.material = MaterialManager.get(MaterialKey.QUESTION[0]); // default as material 0
		wrongDisplay.renderer.material = MaterialManager.get(MaterialKey.WRONG);
			
		updateDisplay(); // update display
	}

	/** frequency update */
	private void Update()
	{
		if(needUpdate) // if state changed
		{
			// Applied in Update rather than in setNumber, so a number set before Start has run is
			// still applied once the materials exist.
			renderer.material = MaterialManager.get(MaterialKey.QUESTION[number]); // use material of current number
			needUpdate = false;
		}
	}

	/** initial effect animation */
	public void initAnimate(int p_effectiveNumber,int p_allNumber)
	{
		// Staggers tiles across 0.6 seconds: with 6 tiles, tile 3 starts after 0.3 seconds;
		// p_allNumber of zero gives an infinite or undefined delay.
		iTween.ScaleFrom( gameObject, iTween.Hash("y",0,"time",0.1f,"delay",0.6f/p_allNumber*p_effectiveNumber));
	}

	/** set number method */
	public void setNumber(int p_number)
	{
		number = p_number; // set number
		needUpdate = true; // set flag to update
	}

	/** get number method */
	public int getNumber()
	{
		return number; // return number
	}

	/** select method */
	public void selected(bool p_judgement, int p_input)
	{
		isSelected = true; // selected
		defaultJudgement = p_judgement; // update judgement
		this.position = p_input; // update input number
		updateDisplay (); // update display
	}

	/** deselect method */
	public void deselected()
	{						
		isSelected = false; // not selected
		isDim = false;
		// Clearing the judgement means a later reselect must pass its own judgement.
		defaultJudgement = false;
		updateDisplay (); // update display
	}

	/** set dim method */
	public void setDim(bool p_isDim)
	{
		isDim = p_isDim; // update
		updateDisplay (); // update display
	}

	/** set display method */
	private void updateDisplay()
	{
		// Dim takes priority over selection, and it leaves the wrong mark's visibility as it was.
		if(isDim) // if dim
		{
			answerDisplay.renderer.material = MaterialManager.get(MaterialKey.ANSWER_DIM); // set dim
			wrongDisplay.renderer.material = MaterialManager.get(MaterialKey.WRONG_DIM);
		}
		else if(isSelected) // if selected
		{
			wrongDisplay.renderer.material = MaterialManager.get(MaterialKey.WRONG); // set textures
			if(defaultJudgement) wrongDisplay.SetActive(false); // switch off wrong display
			else wrongDisplay.SetActive (true); // swtich on wrong display

			// The answer colour follows the input position, not the question number.
			answerDisplay.renderer.material = MaterialManager.get(MaterialKey.ANSWER[position]);
		}
		else // if unselectd
		{
			wrongDisplay.SetActive (false); // swtich off wrong display
			answerDisplay.renderer.material = MaterialManager.get(MaterialKey.ANSWER[0]);
		}
	}

	public static class MaterialKey
	{
		public static string[] QUESTION = new string[] {
			"questiontile.question.0",
			"questiontile.question.1",
			"questiontile.question.2",
			"questiontile.question.3",
			"questiontile.question.4",
			"questiontile.question.5"
		};
		public static string[] ANSWER = new string[] {
			"questiontile.answer.0",
			"questiontile.answer.1",
			"questiontile.answer.2",
			"questiontile.answer.3",
			"questiontile.answer.4",
			"questiontile.answer.5"
		};
		public static string ANSWER_DIM = "questiontile.answer.dim";
		public static string WRONG = "questiontile.wrong";
		public static string WRONG_DIM = "questiontile.wrong.dim";
	}

}
