/*
 * Shuffles lists in place with the Fisher–Yates method: each position, starting from the end,
 * swaps with a random index at or below it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Midelia
{
	public class ArrayHelper
	{
		public ArrayHelper ()
		{
		}
		
		public static void Randomize(ref ArrayList arr)
		{			
			for (int i = arr.Count - 1; i > 0; --i)
			{				
				// Unity's integer Random.Range excludes the maximum, so n lies in 0..i.
				int n = Random.Range (0, i + 1); 
				object temp = arr[i];  
				arr[i] = arr[n];  
				arr[n] = temp;		
			}
		}

		public static List<T> Randomize<T>(List<T> arr)
		{			
			for (int i = arr.Count - 1; i > 0; --i)
			{				
				int n = Random.Range (0, i + 1); 
				T temp = arr[i];  
				arr[i] = arr[n];  
				arr[n] = temp;		
			}
			return arr;
		}
	}
}
