/*
 * Samples a single color from a pixel rectangle of a readable texture, using one of three
 * strategies. ExtractColor picks the strategy, and any strategy value not handled throws. All
 * three strategies truncate the rectangle's float values to whole pixels before reading.
 */
using UnityEngine;

namespace Altetia.Vision
{
	public static class ExtractColorsFromTexture
	{
		public static Color ExtractColor(Texture2D source,Rect area,ColorExtractStrategy strategy){
			switch (strategy) {
			
			case ColorExtractStrategy.Average:
				return ExtractAverageColor(source,area);
			
				case ColorExtractStrategy.Center:
				return ExtractCenterColor(source,area);
			   
				case ColorExtractStrategy.Mode:
				return ExtractModeColor(source,area);
			          
			default:
				throw new System.NotImplementedException("Strategy not yet implemented");
			}
	
		}

		
		public  static Color ExtractCenterColor(Texture2D source,Rect area){

			// The center is truncated: area (0, 0, 5, 5) has center (2.5, 2.5) and samples pixel
			// (2, 2).
			return source.GetPixel((int)(area.center.x), (int)(area.center.y));

		}
		
		public  static Color ExtractAverageColor(Texture2D source,Rect area){
			int initial_X = (int) area.x; 
			int initial_Y = (int) area.y; 
			int length = (int) area.width; 
			int height = (int)area.height; 
			
			// With zero width or height this is a float divide by zero. The loops then do not run,
			// and the result is black.
			float total_pixels_sample = 1f/(length * height); 
			
			// Only r, g and b are summed, so alpha stays at black's alpha of 1.
			Color finalColor= Color.black;
			for (int x = 0; x < length; ++ x)
			{
				for (int y = 0; y < height; ++ y)
				{
					Color currentColor = source.GetPixel(
						initial_X + x,  
						initial_Y + y); 
					// Each pixel adds its share directly. Example: a 2x2 area of two pure red and
					// two pure black pixels gives r = 0.5.
					finalColor.r+=currentColor.r*total_pixels_sample;
					finalColor.g+=currentColor.g*total_pixels_sample;
					finalColor.b+=currentColor.b*total_pixels_sample;
				}
			}
			return finalColor;
		}

		public  static Color ExtractModeColor(Texture2D source,Rect area){
			// Keys are exact Color values, so colors that differ by any float amount are counted
			// separately.
			System.Collections.Generic.Dictionary<Color,uint> colorHits=new System.Collections.Generic.Dictionary<Color, uint>();
			int initial_X = (int) area.x; 
			int initial_Y = (int) area.y; 
			int length = (int) area.width; 
			int height = (int)area.height; 
			Color mostPopularColor=Color.black;
			uint mostPopularCount=0;

			for (int x = 0; x < length; ++ x)
			{
				for (int y = 0; y < height; ++ y)
				{
					Color c = source.GetPixel(
						initial_X + x,  
						initial_Y + y);

					uint hitCount;
					if(colorHits.ContainsKey(c)){
						hitCount=colorHits[c]+1;
						colorHits[c]=hitCount;
					}else {
						hitCount=1;
						colorHits.Add(c,1);
					}

					// Strict greater-than lets the first color to reach a count keep the lead on
					// ties. Example: for A, B, B, A, B reaches 2 first and is returned. An empty
					// area returns black.
					if(hitCount>mostPopularCount){
						mostPopularCount=hitCount;
						mostPopularColor=c;
					}
					
				}
			}

			return mostPopularColor;

		}


	}
}
