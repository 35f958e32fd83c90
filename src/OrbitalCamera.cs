/*
 * Orbits the camera around a movable pivot each frame from mouse input. Left drag changes the
 * angles, right drag moves the pivot, and scrolling changes the distance; the position is then
 * rebuilt from those three values.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class OrbitalCamera : MonoBehaviour
{
	public float cameraDistance;
	public float cameraDistanceModifier;
	public GameObject cameraPosition;
	public float panModifier;
	public float xRot = 0;
	public float yRot = 0;
	public float rotationModifier;
	void Update ()
	{
		if(Input.GetKey(KeyCode.Escape)){
			Application.Quit();
		}
		
		// All controls, including re-placing the camera, are skipped on frames when the pointer is
		// over a UI element.
		if(!EventSystem.current.IsPointerOverGameObject()){
			if(Input.GetKey(KeyCode.Mouse0)){
				xRot += Input.GetAxis("Mouse Y") * rotationModifier * Time.deltaTime;
				yRot += Input.GetAxis("Mouse X") * rotationModifier * Time.deltaTime;
			}
		
			// Pitch stops short of 90 degrees so the view direction never lines up with the up
			// vector passed to LookAt.
			if(xRot > 89.9f) xRot = 89.9f;
			else if(xRot < -89.9f) xRot = -89.9f;
		
			if(Input.GetKey(KeyCode.Mouse1)){
				Vector3 panAmount = new Vector3(panModifier * Input.GetAxis("Mouse X") * Time.deltaTime, panModifier * Input.GetAxis("Mouse Y") * Time.deltaTime, 0);
				// The move uses the camera's own axes and is negated, so the pivot moves opposite
				// to the drag.
				cameraPosition.transform.Translate(panAmount * -1, transform);
			}
		
			// The distance stays just above zero so the camera never passes through the pivot.
			cameraDistance -= Input.mouseScrollDelta.y * cameraDistanceModifier * Time.deltaTime;
			if(cameraDistance < 0.1f) cameraDistance = 0.1f;
	
			// With both angles at zero the offset is (0, 0, cameraDistance), so the camera sits on
			// the pivot's +z side, facing it.
			transform.position = cameraPosition.transform.position + (Quaternion.Euler(xRot, yRot, 0) * (cameraDistance * -Vector3.back));
			transform.LookAt(cameraPosition.transform.position, Vector3.up);
		}
	}
	
	/// <summary>
	/// Distance is left unchanged.
	/// </summary>
	public void resetCamera(){
		cameraPosition.transform.position = new Vector3(0,0,0);
		xRot = 0;
		yRot = 0;
	}
}
