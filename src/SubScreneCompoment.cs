using UnityEngine;

/// <summary>
/// echo sub view is a component that plays the roll of a child of SubView gameobject,
/// directly enstanciated from Unity prefab, with only sprite and rect transform. 
/// </summary>
public class SubScreneCompoment : MonoBehaviour
{
	public SceneType scene_type;
	Locate x_locate;
	Locate y_locate;
	public bool is_hidden { get; private set; }

	public void destory(){
		Destroy(gameObject);
	}

	#region In X Axis Scene
	public void initXScene(Locate y_locate, Vector3 x_location){
		this.y_locate = y_locate;
		gameObject.transform.localPosition = x_location;
	}

	public void moveRateOfXTrack(float rate = 1.0f){
		float distance = 960f * rate;
		StartCoroutine(
			SubView.moveIEnumerator(
				gameObject, 
				-1 * Vector3.right, 
				distance, 
				ConfigData.smooth_moving_step, 
				SceneType.XAxis
			)
		);
	}

	public void hide(){
		transform.localScale = new Vector3(0, 0, 0);
		is_hidden = true;
	}
	#endregion

	#region In Y Axis Scene
	public void initYScene(Locate x_locate, Vector3 y_location){
		this.x_locate = x_locate;
		gameObject.transform.localPosition = y_location;
	}

	public void moveRateOfYTrack(float rate = 1.0f){
		float distance = 540f * rate;
		StartCoroutine(
			SubView.moveIEnumerator(
				gameObject, 
				-1 * Vector3.up, 
				distance, 
				ConfigData.smooth_moving_step, 
				SceneType.YAxis
			)
		);
	}

	#endregion

	#region In Z Axis Scene
	/// <summary>
	/// Inits the z scene.
	/// Init the location and scale of the sub view component
	/// in the Z-Axis Scene, the z_location is given to the
	/// sub view component by its parent SubView.
	/// </summary>
	/// <param name="z_location">Z location.</param>
	public void initZScene(Locate x_locate, Vector3 z_location, Vector3 scale){
		this.x_locate = x_locate;
		gameObject.transform.localPosition = z_location;
		gameObject.transform.localScale = scale;
		SubView.zoom(gameObject);
	}

	public void moveRateOfZTrack(float rate = 0.5f, bool is_backward = true){
		Vector3 direction;
		switch (x_locate) {
		case Locate.Left:
			direction = SubView.z_direction_left;
			break;
		case Locate.Right:
			direction = SubView.z_direction_right;
			break;
		default:
		case Locate.XCenter:
			direction = SubView.z_direction_center;
			break;
		}
		if (is_backward) {
			direction *= -1; // backward
		}
		float distance = direction.magnitude * rate;

		StartCoroutine(
			SubView.moveIEnumerator(
				gameObject, 
				direction, 
				distance, 
				ConfigData.smooth_moving_step, 
				SceneType.ZAxis
			)
		);
	}

	public void forwardZTrack(float rate = 0.5f){
		moveRateOfZTrack(rate, false);
	}

	public void backwardZTrack(float rate = 0.5f){
		moveRateOfZTrack(rate, true);
	}
    #endregion
}
