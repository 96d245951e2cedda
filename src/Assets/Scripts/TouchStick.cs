/*
 * Reads on-screen touches into a clamped two-axis joystick value and moves a nub image to match.
 * The value eases back toward zero when no touch is active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


[System.Serializable]
public class TouchStick : MonoBehaviour {
	public Vector2		joystick = Vector2.zero;
	public RectTransform nub;
	public Text 		textDebug;

	public RectTransform rt;
	public Rect rect;
	int i;
	Vector3[] v;
	Vector2 center;
	float width;
	// Use this for initialization
	public virtual void Start () {
		rt = GetComponent<RectTransform> ();
		v = new Vector3[4];
		rt.GetWorldCorners (v);
		// The touch area is the control's world rectangle padded by 60 units on every side. The
		// centre uses width for both axes, which assumes a square control.
		rect = new Rect (v[0].x - 60, v[0].y - 60, v[2].x - v[0].x + 120, v[2].y - v[0].y + 120);
		width = v [2].x - v [0].x;

		center =new Vector2( v [0].x + 0.5f * width,v [0].y + 0.5f * width);


	}
	
	// Update is called once per frame
	public virtual void Update () {
		bool touched = false;
		for (i=0;i<Input.touchCount;i++) {
			if (rect.Contains(Input.GetTouch(i).position)) {
				// Only the first touch inside the area counts. For example, with a width of 200
				// and a touch 100 right of centre, 100 × 1.1 / 200 = 0.55, which is clamped to
				// 0.41.
				joystick = (Input.GetTouch(i).position - center) * 1.1f / width;
				joystick.x = Mathf.Clamp (joystick.x, -0.41f, 0.41f);
				joystick.y = Mathf.Clamp (joystick.y, -0.41f, 0.41f);
				touched=true;
				break;
			}
		}
		if (!touched) {
			// Shrinks the value by 10% each frame after release.
			joystick *= 0.9f;
		}
		Vector3 pos = nub.localPosition;
		// The nub offset is 0.91 × width × value; at 0.41 with a width of 200, that is about 74.6
		// units.
		pos.x = 0.91f * width * joystick.x;
		nub.localPosition = pos;
		pos = nub.localPosition;
		pos.y = 0.91f * width * joystick.y;
		nub.localPosition = pos;

			
	}

	public virtual void Main () {
	}
}
