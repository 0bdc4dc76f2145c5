/*
 * Scales 750-by-1334 layout coordinates to screen pixels; x=375 gives half Screen.width.
 */
using UnityEngine;

public class Cita_DeviceTools  {

	public static float TransformToDeviceX(int x){
		return ((float)x)/750.0f*(float)Screen.width;
	}

	public static float TransformToDeviceY(int y){
		return ((float)y)/1334.0f*(float)Screen.height;
	}
}
