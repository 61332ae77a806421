/*
 * Draws a shared, static list of text lines in the top-left corner of the screen. Any code can
 * add, remove or clear lines through the static methods, and every instance redraws the whole list
 * on each GUI pass.
 */
using UnityEngine;
using System.Collections.Generic;

public class SDM_InformationsText : MonoBehaviour {
	public Vector2 size;

	Color color = new Color(1,1,1,1);
	Color color2 = new Color(0,0,0,1);
	GUIStyle style = new GUIStyle();
	GUIStyle style2 = new GUIStyle();
	static List<string> text = new List<string>();

	void Start(){
		style.normal.textColor = color;
		style2.normal.textColor = color2;
	}	



	public static void ClearInformations(){
		text.Clear();
	}
	public static void AddInformation( string t ){
		text.Add( t );
	}
	public static void RemoveInformation( string t ){
		text.Remove( t );
	}

	void OnGUI(){
		for( int q = 0; q < text.Count; q++ ){
			// Four black copies shifted one pixel left, right, up and down form an outline, and
			// then the white copy at (25, 25 + q * 14) is drawn on top; for example, the third
			// line (q = 2) sits at y 53.
			GUI.Label(new Rect(25, 26 + q * 14, Screen.width, Screen.height), text[ q ], style2 );	
			GUI.Label(new Rect(25, 24 + q * 14, Screen.width, Screen.height), text[ q ], style2 );	
			GUI.Label(new Rect(24, 25 + q * 14, Screen.width, Screen.height), text[ q ], style2 );	
			GUI.Label(new Rect(26, 25 + q * 14, Screen.width, Screen.height), text[ q ], style2 );	

			GUI.Label(new Rect(25, 25 + q * 14, Screen.width, Screen.height), text[ q ], style );	
		}

	}


	void Update(){


	}
}
