/*
 * Lays puzzle pieces out in a spaced texture where each piece's cell is pieceSize plus extraSize
 * on every side. It copies source pixels into that layout so each piece carries its own copy of
 * the neighbouring overlap, and it gives the corner where each piece and its top or right border
 * begin.
 */
using UnityEngine;

public class TextureMappingHelper
{
	public int width;
	public int height;
	
	public int pieceSize;
	
	private int _xCount;
	private int _yCount;
	
	private float _overlap;
	
	private int _extraSize;
	
	public TextureMappingHelper(int xCount,int yCount,float overlap)
	{
		_overlap=overlap;

		_xCount=xCount;
		_yCount=yCount;
		
		pieceSize=PuzzleGrid.getPiecePixelSize();
		
		_extraSize=(int)(pieceSize*_overlap);
		
		// Outer margins are dropped: pieceSize 100 and overlap 0.2 give extraSize 20, so three
		// columns make 140*3-40=380 pixels.
		width=(pieceSize+_extraSize*2)*_xCount-2*_extraSize;
		height=(pieceSize+_extraSize*2)*_yCount-2*_extraSize;
	}
	
	
	public int getExtraSize()
	{
		return _extraSize;
	}
	
	
	
	public bool doNeedBorder(int x,int y,int border)
	{
		// The top border (0) is skipped on the last row and the right border (1) on the last
		// column, since they lie on the picture's outer edge.
		if(border==0 && y==_yCount-1) return false;
		if(border==1 && x==_xCount-1) return false;
		
		return true;
	}
	
	public Vector2 getBorderStart(int x,int y,int border)
	{
		var ret=getPieceStart(x,y);
		
		if(border==0)
		{
			ret.y+=pieceSize;
		}
		else if(border==1)
		{
			ret.x+=pieceSize;
			ret.y+=pieceSize;
		}
		else if(border==2)
		{
			ret.x+=pieceSize;
		}
		
		return ret;
	}
	
	public Vector2 getPieceStart(int x,int y)
	{
		var piecePixelX=x*pieceSize+x*_extraSize*2;
		var piecePixelY=y*pieceSize+y*_extraSize*2;
		
		return new Vector2(piecePixelX,piecePixelY);
	}

	
	public Color32[] RemapTexture(Texture2D src)
	{

		var srcWidth=src.width;
		var actualWidth=pieceSize+_extraSize*2;
		
		var srcColors=src.GetPixels32();
		var resultColors=new Color32[width*height];
		
		for(int x=0;x<_xCount;x++)
		{
			for(int y=0;y<_yCount;y++)
			{
				var sourceX=x*pieceSize-(x!=0 ? _extraSize : 0);
				var sourceY=y*pieceSize-(y!=0 ? _extraSize : 0);
				
				// Edge pieces copy only their inner margin; with the numbers above, column 1
				// copies source x 80..219 to result 120..259, so its core starts at 140, matching
				// getPieceStart.
				var currentWidth=((x==0 || x==_xCount-1) ? pieceSize+_extraSize : pieceSize+2*_extraSize);
				var currentHeight=((y==0 || y==_yCount-1) ? pieceSize+_extraSize : pieceSize+2*_extraSize);
				
				var resultStartX= (x==0 ? 0 : x*actualWidth-_extraSize);
				var resultStartY= (y==0 ? 0 : y*actualWidth-_extraSize);
				
				for(int i=sourceX;i<sourceX+currentWidth;i++)
				{
					for(int j=sourceY;j<sourceY+currentHeight;j++)
					{
						resultColors[resultStartX+(i-sourceX)+ 
						             (resultStartY+(j-sourceY))*width]=srcColors[i+j*srcWidth];
					}
				}
				
			}
		}
		
		srcColors=null;
		
		return resultColors;
	}
}
