/*
 * Builds and updates the puzzle's visuals: a grid of numbered board tiles in tileContainer, a
 * snaking set of question tiles joined by lines, and a stack of path segments drawn between board
 * tiles. drawGameBoard and drawQuestion must run before drawTilePath, highlightQuestionTile,
 * selectTile or setDimTilePath, because those index the tiles and questionTiles arrays the first
 * two fill. reset destroys the children of all four containers and clears that state. Signal
 * handlers added in Awake and removed in OnDestroy refresh the level label when the language
 * changes, and dim or restore tile and path materials while a menu is open.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

using Midelia.Collections;

public class UIManager : App.Manager<UIManager> {

  /*
   * properties
   */
  public Tile tilePrefab;
  public QuestionTile questionTilePrefab;
  public TilePath tilePathPrefab;
  public GameObject tileContainer;
  public GameObject pathContainer;
  public GameObject questionContainer;
  public GameObject lineContainer;
  public GameObject[] menuObjects;
  public GameObject levelDisplay;
  public GameObject levelBackground1;
  public GameObject levelBackground2;
  public MenuButton menuButtonPrefab;

  /// <summary>
  /// Gap between board tiles, in the same units as tileContainer's world scale, which drawGameBoard
  /// treats as the board's width and height.
  /// </summary>
  public float padSize = 3f;

  /*
   * variables
   */
  private Tile[,] tiles;
  /// <summary>
  /// Filled by drawQuestion in question order; index i pairs with path index i in
  /// highlightQuestionTile and setDimTilePath.
  /// </summary>
  private QuestionTile[] questionTiles;
  /// <summary>
  /// One segment per drawn path node: the origin marker at the bottom and the newest connector on
  /// top, so Count equals the path length last drawn.
  /// </summary>
  private Stack<TilePath> tilePaths = new Stack<TilePath>();


  /*
   * initializations
   */
  void Awake () {
    /* set signal handler */
    Signal.onSettingChanged += languageChangeHandler;
    // Every subscription here is undone in OnDestroy; a handler added here must also be removed
    // there.
    Signal.onMenuOpened += menuOpenedHandler;
    Signal.onMenuClosed += menuClosedHandler;
    Signal.onGameStarted += gameStartedHandler;
  }
  
  void Start () {
  }

  void OnDestroy () {
    Signal.onSettingChanged -= languageChangeHandler;
    Signal.onMenuOpened -= menuOpenedHandler;
    Signal.onMenuClosed -= menuClosedHandler;
    Signal.onGameStarted -= gameStartedHandler;

    base.OnDestroy();
  }

  /// <summary>
  /// Leaves tiles and questionTiles null, so the board and question must be drawn again before
  /// anything indexes them.
  /// </summary>
  public void reset () {
    GameObjectTools.removeAllChildren(tileContainer);
    GameObjectTools.removeAllChildren(pathContainer);
    GameObjectTools.removeAllChildren(questionContainer);
    GameObjectTools.removeAllChildren(lineContainer);
    
    this.tiles = null;
    this.questionTiles = null;
    this.tilePaths.Clear();
  }

  public void drawGameBoard (Node[,] nodes)
  {
    // nodes is indexed [row, col]; rows advance along x and columns run downward along y.
    int rows = nodes.GetLength(0), cols = nodes.GetLength(1);

    this.tiles = new Tile[rows, cols];

    Vector3 parentSize = this.tileContainer.transform.lossyScale;
    // The tile size is the smaller fit of both axes, e.g. a 100 by 80 container with rows 4, cols
    // 3 and padSize 3 gives min((100-15)/4, (80-12)/3) = min(21.25, 22.67) = 21.25.
    float tileSize = Mathf.Min((parentSize.x - (rows + 1) * padSize) / rows, (parentSize.y - (cols+1) * padSize) / cols);

    Vector3 tilePosition = this.tileContainer.transform.position;

    for(int col = 0; col < cols; col++) {
      for(int row = 0; row < rows; row++) {
        Vector3 pos = tilePosition;
        pos.x += (tileSize + padSize) * row + padSize;
        // Centres step by tileSize + padSize from the container position, starting one gap in; y
        // drops as col grows.
        pos.y -= (tileSize + padSize) * col + padSize;

        Tile tile = createTile(new Vector3(pos.x, pos.y, tileSize), tileSize, nodes[row,col].getNumber());
        tile.setPosition(row, col);
        this.tiles[row, col] = tile;
      }
    }
  }

  public void drawQuestion (Node[] nodes) {
    this.questionTiles = new QuestionTile[nodes.Length];

    float parentHeight = this.tileContainer.transform.lossyScale.y;
    float menuHeights = 0;
    if (this.menuObjects != null) {
      for (int i = 0, ii = menuObjects.Length; i < ii; i++) {
        menuHeights += menuObjects[i].transform.lossyScale.y;
      }        
    }
    // Vertical room for the question area: screen height minus the board's height and the summed
    // heights of menuObjects.
    float availableHeight = Screen.height - parentHeight - menuHeights;

    // Question tiles are square, a twentieth of the screen width, whatever the node count.
    Vector2 tileSize = new Vector2(Screen.width / 20f, Screen.width / 20f);
    int tilePerRow = 12;

    // Up to 10 nodes share one row; larger counts step up to 16 per row, e.g. 20 nodes give 10 per
    // row and 2 rows, and counts above 64 keep 12.
    if (nodes.Length <= 10) {
      tilePerRow = nodes.Length;
    } else if (nodes.Length <= 16) {
      tilePerRow = 8;
    } else if (nodes.Length <= 25) {
      tilePerRow = 10;
    } else if (nodes.Length <= 36) {
      tilePerRow = 12;
    } else if (nodes.Length <= 49) {
      tilePerRow = 14;
    } else if (nodes.Length <= 64) {
      tilePerRow = 16;
    }

    int rowCount = Mathf.CeilToInt((float)nodes.Length / tilePerRow);

    // Spare width is split evenly, half on each side of every tile, so each slot spans tileSize.x
    // + 2 * pad.
    float pad = (this.questionContainer.transform.lossyScale.x - tileSize.x * tilePerRow) / tilePerRow / 2;

    // The row gap is a quarter tile at most, shrinking when the rows would not otherwise fit
    // availableHeight.
    float linePad = Mathf.Min(tileSize.y / 4f, (availableHeight - tileSize.y * rowCount) / rowCount);

    Vector3 questionAreaPosition = this.questionContainer.transform.position;
    // Shifts the block down by half the unused height to centre it vertically.
    questionAreaPosition.y -= (availableHeight - (tileSize.y + linePad) * rowCount) / 2f;

    List<Vector3> lineData = new List<Vector3>();

    for(int i = 0, ii = nodes.Length; i < ii; i++) {
      Vector3 pos = questionAreaPosition;
      int inRow = i % tilePerRow;
      int row = i / tilePerRow;
      // Rows snake: even rows fill left to right, odd rows right to left, e.g. with 10 per row
      // index 13 is row 1, inRow 3, placed in slot 10 - 3 - 1 = 6.
      bool leftToRight = row % 2 == 0;

      if(leftToRight) {
        pos.x += (tileSize.x + pad * 2) * inRow + pad;
      } else {
        pos.x += (tileSize.x + pad * 2) * (tilePerRow - inRow - 1) + pad;
      }

      pos.y -= (tileSize.y + linePad) * row;

      QuestionTile tile = createQuestionTile(pos, tileSize, nodes[i].getNumber());
      tile.initAnimate(i, ii);
      this.questionTiles[i] = tile;

      // Only row ends and the final tile become line points, so joining them in order traces the
      // snake: along a row, then down to the next row's start at the same side.
      if (inRow == 0 || inRow == tilePerRow - 1 || i == nodes.Length - 1) {
        Vector3 linePos = new Vector3(pos.x + tileSize.x / 2f, pos.y - tileSize.y / 2f, 30f);
        lineData.Add(linePos);
      }
    }

    for (int i = 0; i < lineData.Count - 1; i++) {
      SimpleLine.DrawByLineRenderer(lineData[i], lineData[i + 1], tileSize.y / 4, null, lineContainer);
    }

    // The lines fade in from transparent over 0.5 s after a 0.3 s delay.
    iTween.FadeFrom(lineContainer, iTween.Hash("alpha", 0f, "time", 0.5f, "delay", 0.3f));
  }

  /// <summary>
  /// Updates the path incrementally: a longer path adds segments only for indices not yet on the
  /// stack, a shorter one pops and destroys the extras, and an equal length changes nothing.
  /// </summary>
  public void drawTilePath (Node[] path, int takenCount) {
    if(path.Length > tilePaths.Count) 
    {
      // One tile plus one gap, matching the step drawGameBoard uses between tile centres.
      Vector3 pad = tiles[0,0].transform.lossyScale;
      pad.x += padSize;
      pad.y += padSize;

      for(int i = tilePaths.Count; i < path.Length; i++) 
      {
        // Index 0 gets an origin marker on its board tile; every later index gets a connector from
        // the previous node.
        if (i == 0) {
          Node information = path[i];
          GameObject tileObject = this.tiles[(int)information.getPosition().x, (int)information.getPosition().y].gameObject;
          Vector3 position = tileObject.transform.position;
          position.z = 0f;

          TilePath tp = createTilePath(position, pad);
          // The origin is shown with true unless takenCount is 0.
          tp.show(TilePath.DIRECTION.ORIGIN, takenCount != 0, false);

          tilePaths.Push(tp);
        } else if (path.Length > 1) {
          Node st = path[i - 1];
          Node en = path[i];

          GameObject stn = this.tiles[(int)st.getPosition().x, (int)st.getPosition().y].gameObject;
          GameObject enn = this.tiles[(int)en.getPosition().x, (int)en.getPosition().y].gameObject;

          Vector3 stPos = stn.transform.position;
          Vector3 enPos = enn.transform.position;

          Vector3 size = pad;
          Vector2 offset = Vector2.zero;

          // Moving left or up negates that axis and offsets by its magnitude, e.g. moving left
          // with pad.x = p gives size.x = -p, then -2p after doubling, and position.x = stPos.x +
          // p.
          if(stPos.x > enPos.x) {
            size.x *= -1;
            offset.x -= size.x;
          }
          if(stPos.y < enPos.y) {
            size.y *= -1;
            offset.y -= size.y;
          }

          // The axis of movement spans two tile steps; the other axis keeps one.
          if(stPos.x != enPos.x) {
            size.x *= 2;
          }
          if(stPos.y != enPos.y) {
            size.y *= 2;
          }

          Vector3 position = stPos;
          position.x += offset.x;
          position.y -= offset.y;
          // Later segments get a larger z, 0.1 per path index.
          position.z = i * 0.1f;

          TilePath tp = createTilePath(position, size);
          // With takenCount -1 every connector is shown with true; otherwise indices below
          // takenCount get true and the rest false.
          bool isTaken = takenCount != -1 && i >= takenCount;

          // Each connector grows from zero along its axis over 0.3 s while sliding in from a
          // quarter of its size away; both axes animate for a diagonal move.
          if (stPos.y == enPos.y) {
            tp.show(TilePath.DIRECTION.RIGHT, !isTaken, false);
            iTween.ScaleFrom(tp.gameObject, iTween.Hash("x", 0, "time", 0.3f));
            iTween.MoveFrom(tp.gameObject, iTween.Hash("x", position.x + size.x / 4f, "time", 0.3f));
          } else if (stPos.x == enPos.x) {
            tp.show(TilePath.DIRECTION.DOWN, !isTaken, false);
            iTween.ScaleFrom(tp.gameObject, iTween.Hash("y", 0, "time", 0.3f));
            iTween.MoveFrom(tp.gameObject, iTween.Hash("y", position.y - size.y / 4f, "time", 0.3f));
          } else {
            tp.show(TilePath.DIRECTION.DOWN_RIGHT, !isTaken, false);
            iTween.ScaleFrom(tp.gameObject, iTween.Hash("x", 0, "y", 0, "time", 0.3f));
            iTween.MoveFrom(tp.gameObject, iTween.Hash("x", position.x + size.x / 4f, "y", position.y - size.y / 4f, "time", 0.3f));
          }

          tilePaths.Push(tp);
        }
      }
    } 
    else if ( path.Length < tilePaths.Count )
    {
      // Pops Count - path.Length segments, e.g. Count 5 and a 2-node path pop three, leaving 2.
      for(int i = tilePaths.Count; i > path.Length && tilePaths.Count > 0; i--) {
        TilePath tp = tilePaths.Pop();
        Destroy(tp.gameObject);
      }
    }
  }

  /// <summary>
  /// Pairs path index i with question tile i, so the path must be no longer than questionTiles.
  /// </summary>
  internal void highlightQuestionTile (Node[] path, int takenCount)
  {
    for(int i = 0; i < path.Length; i++)
    {
      Node information = path[i];
      Tile gameTile = tiles[(int)information.getPosition().x, (int)information.getPosition().y];
      QuestionTile qt = questionTiles[i];

      int number = gameTile.getNumber();
      // Passes the board tile's number; the flag is true for every index when takenCount is -1,
      // otherwise only below takenCount.
      qt.selected(takenCount == -1 || i < takenCount, number);
    }

    // Question tiles past the path's end are reset.
    for(int i = path.Length; i < questionTiles.Length; i++)
    {
      questionTiles[i].deselected();
    }
  }


  internal void selectTile (int row, int col, bool state = true)
  {
    if(state) {
      this.tiles[row, col].selected();
    } else {
      this.tiles[row, col].deselected();
    }
  }

  internal void setDimTilePath(bool state, int count)
  {
    // Stack.ToArray returns the newest segment first, so tps[i] is the segment for path index
    // Count - 1 - i.
    TilePath[] tps = tilePaths.ToArray();

    // Dims the newest Count - count segments and their question tiles, e.g. Count 5 and count 2
    // affect indices 4, 3 and 2; a count above Count dims nothing.
    for(int i = 0, ii = tilePaths.Count - count; i < ii; i++)
    {
      tps[i].dim(state);

      questionTiles[tilePaths.Count - i - 1].setDim(state);
    }
  }

  /*
   * create functions
   */
  private Tile createTile (Vector3 position, float size, int number)
  {
    Tile tile = Instantiate(this.tilePrefab, position, Quaternion.identity) as Tile;
    // Scale is set before parenting; assigning transform.parent keeps the world scale, so the tile
    // keeps world size size.
    tile.transform.localScale = new Vector3(size, size, 1);
    tile.transform.parent = this.tileContainer.transform;

    tile.setNumber(number);
    // Touch input on each tile is routed to the GameController's game object.
    tile.GetComponent<Touchable>().target = GameController.instance.gameObject;

    return tile;
  }

  private QuestionTile createQuestionTile (Vector3 position, Vector2 size, int number)
  {
    QuestionTile qt = Instantiate(this.questionTilePrefab, position, Quaternion.identity) as QuestionTile;
    qt.transform.localScale = new Vector3(size.x, size.y, 1);
    qt.transform.parent = this.questionContainer.transform;

    qt.setNumber(number);

    return qt;
  }

  /// <summary>
  /// A negative size from drawTilePath mirrors the segment along that axis.
  /// </summary>
  private TilePath createTilePath (Vector3 position, Vector2 size)
  {
    TilePath path = Instantiate(this.tilePathPrefab, position, Quaternion.identity) as TilePath;
    path.transform.localScale = new Vector3(size.x, size.y, 1);
    path.transform.parent = this.pathContainer.transform;

    return path;
  }

  /*
   * handlers
   */
  public void updateDifficultyDisplay (GameLevel.Level level, int stage)
  {
    // Text Mesh
    TextMesh textMesh = this.levelDisplay.transform.Find("TextLevel").GetComponent<TextMesh>();
    // The label is the localised name for the level's integer value followed by the stage number.
    textMesh.text = I18N.get("level." + (int)level) + " " + stage;
    
    MenuButton mb = Instantiate(this.menuButtonPrefab) as MenuButton;
    mb.gameObject.SetActive(false);

    // Both background objects get the same material, looked up by level.
    this.levelBackground1.renderer.material = MaterialManager.get(StageMenuButton.MaterialKey.BACKGROUND[level]);
    this.levelBackground2.renderer.material = MaterialManager.get(StageMenuButton.MaterialKey.BACKGROUND[level]);

    Destroy(mb.gameObject);
  }

  public void languageChangeHandler (Settings.Key key) {
    // Only a language change refreshes the label, using the level and stage stored in
    // GameController's gameData.
    if (key == Settings.Key.language) {
      updateDifficultyDisplay(GameController.instance.gameData.mLevel, GameController.instance.gameData.mStageNo);
    }
  }

  public void menuOpenedHandler () {
    // Tile Dim
    Color from = new Color32(180, 180, 180, 255);
    // This assumes partialMaterial is at least as long as material.
    for (int i = 0, ii = Tile.material.Length; i < ii; i++) {
      // Each tween starts from grey and is paused at once; menuClosedHandler resumes the same
      // materials and pathContainer, so the two handlers must stay paired.
      MaterialTween.ColorFrom(Tile.material[i], from, 0.2f, 0f);
      MaterialTween.ColorFrom(Tile.partialMaterial[i], from, 0.2f, 0f);
      MaterialTween.Pause(Tile.material[i]);
      MaterialTween.Pause(Tile.partialMaterial[i]);
    }

    // Background Dim
    Color bgc = new Color32(200, 200, 200, 255);
    MaterialTween.ColorFrom(this.pathContainer, bgc, 0.1f, 0, true);
    MaterialTween.Pause(this.pathContainer);
  }

  /// <summary>
  /// Resumes exactly the tweens paused in menuOpenedHandler.
  /// </summary>
  public void menuClosedHandler () {
    for (int i = 0, ii = Tile.material.Length; i < ii; i++) {
      MaterialTween.Resume(Tile.material[i]);
      MaterialTween.Resume(Tile.partialMaterial[i]);
    }

    MaterialTween.Resume(this.pathContainer);
  }

  public void gameStartedHandler () {
  }
}
