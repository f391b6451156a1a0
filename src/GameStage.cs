/*
 * Builds a playable board from one stage's JSON, which holds a width, a height, a colour count, a
 * comma-separated list of integers and a list of x:y question cells. makeBoard creates a Node for
 * each cell, places it at its grid coordinate and links it to up to eight neighbours. The question
 * array then refers to those same Node objects, picked from the board.
 */
using UnityEngine;
using SimpleJSON;
using Midelia.Collections;

public class GameStage
{
    public int mWidth;
    public int mHeight;
    public int mColorNum;

    public Node[,] mBoard;
	public Node[] mQuestionArray;

    public GameStage(string jsonstr)
    {
        deserializeFromJson(jsonstr);
    }


    private void deserializeFromJson(string json)
    {
        deserializeFromJson(JSON.Parse(json));
    }

    private void deserializeFromJson(JSONNode jsonnode)
    {
        mWidth = jsonnode["width"].AsInt;
        mHeight = jsonnode["height"].AsInt;
        mColorNum = jsonnode["colorNum"].AsInt;
        string boardString = jsonnode["board"].Value;
        string[] boardStringArr = boardString.Split(',');

        // The board value must hold at least width*height integers, and int.Parse throws on any
        // entry that is not numeric.
        int[] board = System.Array.ConvertAll<string, int>(boardStringArr, int.Parse);

        mBoard = makeBoard(mWidth, mHeight, board);

        // The array is sized to the cell count, so slots past the last question pair stay null.
        mQuestionArray = new Node[mWidth * mHeight];
       
        string questionArrayString = jsonnode["question"].Value;
        string[] questionArrayStringArr = questionArrayString.Split(',');
        for (int i = 0; i < questionArrayStringArr.Length; i++)
        {
            string[] coord = questionArrayStringArr[i].Split(':');

            mQuestionArray[i] = mBoard[int.Parse(coord[0]), int.Parse(coord[1])];
        }


    }


    private Node[,] makeBoard(int xSize, int ySize, int[] tmpBoard)
	{

		Node[,] board = new Node[xSize, ySize];

		int i;
        int t = xSize * ySize;

		// Cells are read row by row. With xSize 3, i = 4 gives x = 1, y = 1, and i = 5 gives x =
		// 2, y = 1.
		for (i = 0; i < t; i++)
		{
            Node n = new Node(tmpBoard[i]);

			int x = i % xSize;
            int y = i / xSize;
            n.setPosition(new Vector2(x, y));
            board[x, y] = n;

		}

        for (int xi = 0; xi < xSize; xi++)
        {
            for (int yi = 0; yi < ySize; yi++)
            {

                // Up means the smaller y and left the smaller x. A diagonal is linked only when
                // both of its axes are in range, so a corner node gets three links, an edge node
                // five and an inner node eight.
                int uy = yi - 1;
                int dy = yi + 1;
                int lx = xi - 1;
                int rx = xi + 1;

                if (uy >= 0) {
                    board[xi, yi].setNodeU(board[xi, uy]);
                }

                if (dy < ySize) {
                    board[xi, yi].setNodeD(board[xi, dy]);
                }

                if (lx >= 0) {
                    board[xi,yi].setNodeL(board[lx, yi]);
                }

                if (rx < xSize) {
                    board[xi,yi].setNodeR(board[rx, yi]);
                }

                if (uy >= 0 && lx >= 0) {
                    board[xi, yi].setNodeUL(board[lx, uy]);
                }

                if (uy >= 0 && rx < xSize) {
                    board[xi, yi].setNodeUR(board[rx, uy]);
                }

                if (dy < ySize && lx >= 0) {
                    board[xi, yi].setNodeDL(board[lx, dy]);
                }

                if (dy < ySize && rx < xSize){
                    board[xi, yi].setNodeDR(board[rx, dy]);
                }
            }
        }
      
        return board;
    }

}
