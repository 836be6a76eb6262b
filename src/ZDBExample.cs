/*
 * Demo component for ZDatabase. Awake writes a string, an int, a float and a Vector3, each under a
 * plain key and again encrypted under a matching Enc key. OnGUI draws four buttons, and each
 * button reads one pair back and shows both values in a label. Plain keys are read with plain
 * readers and Enc keys with the matching ReadEnc methods; the int and float readers take 0 as a
 * fallback. The label appears only after a button has set DisplayMsg.
 */
using UnityEngine;

public class ZDBExample : MonoBehaviour {
	/// <summary>
	/// Buttons are stacked 60 pixels apart (y 10, 70, 130, 190), each 40 high. The label starts at
	/// y 250, just below the last one.
	/// </summary>
	readonly Rect Button1Rect = new Rect(10f, 10f, 200f, 40f);
	readonly Rect Button2Rect = new Rect(10f, 70f, 200f, 40f);
	readonly Rect Button3Rect = new Rect(10f, 130f, 200f, 40f);
	readonly Rect Button4Rect = new Rect(10f, 190f, 200f, 40f);
	readonly Rect DisplayRect = new Rect(10f, 250f, 350f, 120f);
	string DisplayMsg = string.Empty;

	void Awake()
	{
		// Writing in Awake means the values exist before any OnGUI click tries to read them.
		ZDatabase.instance.Write( "String1", "This is string 1" );
		ZDatabase.instance.WriteEnc( "String1Enc", "This is string 1, encrypted" );

		ZDatabase.instance.Write( "Int1", 12345 );
		ZDatabase.instance.WriteEnc( "Int1Enc", 54321 );

		ZDatabase.instance.Write( "Float1", 12345.67f );
		ZDatabase.instance.WriteEnc( "Float1Enc", 76543.21f );

		Vector3 vec = new Vector3( 10f, 20f, 30f );
		ZDatabase.instance.Write( "Vector3", vec );
		ZDatabase.instance.WriteEnc( "Vector3Enc", vec );
	}

	void OnGUI()
	{
		if( GUI.Button( Button1Rect, "Read String" ) )
		{
			DisplayMsg = string.Format( "String1: '{0}'\r\nString1Enc: '{1}'",
					ZDatabase.instance.ReadString( "String1" ),
					ZDatabase.instance.ReadEncString( "String1Enc") );
		}
		if( GUI.Button( Button2Rect, "Read Int" ) )
		{
			DisplayMsg = string.Format( "Int1: '{0}'\r\nInt1Enc: '{1}'",
					ZDatabase.instance.ReadInt( "Int1", 0 ),
					ZDatabase.instance.ReadEncInt( "Int1Enc", 0 ) );
		}
		if( GUI.Button( Button3Rect, "Read Float" ) )
		{
			DisplayMsg = string.Format( "Float1: '{0}'\r\nFloat1Enc: '{1}'",
					ZDatabase.instance.ReadFloat( "Float1", 0f ),
					ZDatabase.instance.ReadEncFloat( "Float1Enc", 0f ) );
		}
		if( GUI.Button( Button4Rect, "Read Vector3" ) )
		{
			DisplayMsg = string.Format( "Vector3: '{0}'\r\nVector3Enc: '{1}'",
					ZDatabase.instance.ReadVector3( "Vector3" ),
					ZDatabase.instance.ReadEncVector3( "Vector3Enc" ) );
		}

		if( !string.IsNullOrEmpty( DisplayMsg ) )
		{
			GUI.Label( DisplayRect, DisplayMsg );
		}
	}
}
