/*
 * Averages absolute sample magnitudes and scales by 1024, e.g. samples {0.5,-0.5} give 512.
 */
using UnityEngine;

public class AudioMeasure {

	public static float GetDBValue( float[] a_Samples ) {
		
		float total = 0f;
		
		for( int i = 0; i < a_Samples.Length; ++i ) {
			
			total += Mathf.Abs( a_Samples[ i ] );
			
		}
		
		total /= a_Samples.Length;
		return total*1024;
		
	}
	
}
