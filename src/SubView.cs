/*
 * Drives three panels of prefab image components that move along an X, a Y or a Z track.
 * onSwitchSprite shows or hides a panel and recomputes that track's anchor points in static
 * fields, so it must fire before components are placed. The addAndLocate methods place sprites in
 * trios across three lanes, and the move, forward and backward methods start one coroutine per
 * component. moveIEnumerator steps each position in small increments and, on the Z track, rescales
 * by height. The component list and index are shared by all three tracks, and destoryComponents
 * clears both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ViewIt;

/// <summary>
/// Sub screne contains three orthognal view surface: 
/// (1) a x-axis rect track,
/// (2) a y-axis rect track,
/// and (3) a z-axis trapazoid track.
/// </summary>
public class SubView : MonoBehaviour
{
    private SceneType scene_type;

	public GameObject x_axis_obj;
	public GameObject y_axis_obj;
	public GameObject z_axis_obj;

	#region X Axis
	public GameObject image_prefab_obj;

	[HideInInspector]
	public static Vector3 x_top;
	[HideInInspector]
	public static Vector3 x_center;
	[HideInInspector]
	public static Vector3 x_bottom;

	private List<SubScreneCompoment> components = new List<SubScreneCompoment>();

	/// <summary>
	/// Counts track steps taken since the last init or destoryComponents; -1 means nothing has
	/// moved yet.
	/// </summary>
	private int index = -1;
	#endregion

	#region Y Axis
	[HideInInspector]
	public static Vector3 y_left;
	[HideInInspector]
	public static Vector3 y_center;
	[HideInInspector]
	public static Vector3 y_right;
	#endregion

	#region Z Axis
	private static float z_height;
	private static float z_bottom_width;
	private static float z_axis_destory_y;
	/// <summary>
	/// Half the Z panel's width and height, set in initZAxis; screenCroodToCanvasCrood subtracts it
	/// to move a bottom-left-origin point to a center origin.
	/// </summary>
	private static Vector3 z_crood_transform_vector;

	public static Vector3 left_scroll_zaxis = new Vector3(-700, 0, 0);
	public static Vector3 right_scroll_zaxis = new Vector3(700, 0, 0);

	[HideInInspector]
	public static Vector3 z_init_left;
	[HideInInspector]
	public static Vector3 z_init_center;
	[HideInInspector]
	public static Vector3 z_init_right;

	[HideInInspector]
	public static Vector3 z_top_left;
	[HideInInspector]
	public static Vector3 z_top_center;
	[HideInInspector]
	public static Vector3 z_top_right;

	[HideInInspector]
	public static Vector3 z_center_left;
	[HideInInspector]
	public static Vector3 z_center_center;
	[HideInInspector]
	public static Vector3 z_center_right;

	[HideInInspector]
	public static Vector3 z_bottom_left;
	[HideInInspector]
	public static Vector3 z_bottom_center;
	[HideInInspector]
	public static Vector3 z_bottom_right;

	[HideInInspector]
	public static Vector3 z_destory_left;
	[HideInInspector]
	public static Vector3 z_destory_center;
	[HideInInspector]
	public static Vector3 z_destory_right;

	[HideInInspector]
	public static Vector3 z_direction_left;
	[HideInInspector]
	public static Vector3 z_direction_center;
	[HideInInspector]
	public static Vector3 z_direction_right;

	#endregion
	public static ViewStringEvent onSwitchSprite = new ViewStringEvent();
	public static UnityEvent nonBlocking = new UnityEvent();

	private static StringEvent onMovingEnded = new StringEvent();

    /// <summary>
    /// Each SubView adds its own listener to the shared static event. Any command other than "on"
    /// (case-insensitive) hides the panel, but the track is re-initialised either way, which resets
    /// index to -1.
    /// </summary>
    void Start()
    {
		onSwitchSprite.AddListener(
			delegate(EView anchor, string command)
			{
				Utils.log(string.Format("onSwitchSprite anchor: {0}, command: {1}", anchor, command));
				bool on_off = command.ToLower().Equals("on");
				switch(anchor) {
				case EView.XAxis:
                    scene_type = SceneType.XAxis;
					x_axis_obj.SetActive(on_off);
					initXAxis();
					break;
				case EView.YAxis:
                    scene_type = SceneType.YAxis;
					y_axis_obj.SetActive(on_off);
    				initYAxis();
					break;
				case EView.ZAxis:
                    scene_type = SceneType.ZAxis;
					z_axis_obj.SetActive(on_off);
					initZAxis();
					break;
				default:
					break;
				}
			}
		);
		onMovingEnded.AddListener(
			delegate(string scene_type){
			}
		);
    }

    #region X Axis
    private void initXAxis(){
		index = -1;
		x_top = new Vector3(960, 350, 0);
		x_center = new Vector3(960, 100, 0);
		x_bottom = new Vector3(960, -150, 0);
	}

	public void addAndLocateXComponents(List<Sprite> sprites = null, int n_forward = 0){
		// Only whole trios are placed: 7 sprites give 2 trios and the last one is ignored, and a
		// null list places nothing.
		int n_trio = (sprites?.Count ?? 0) / 3;
		for (int i = 0; i < n_trio; i++) {
			// The first n_forward trios get negative jumps; with n_forward 1, trio 0 sits one
			// spacing left of the anchor and trio 1 sits on it.
			addXComponent(sprites[ 3 * i ], Locate.Top, (i - n_forward));
			addXComponent(sprites[3 * i + 1], Locate.XCenter, (i - n_forward));
			addXComponent(sprites[3 * i + 2], Locate.Bottom, (i - n_forward));
		}
		nonBlocking.Invoke(); 
		Utils.log("nonBlocking.Invoke");
	}

	public void addXComponent(Sprite sprite = null, Locate y_locate = Locate.YCenter, int jump = 0, float rate = 0.5f){
		GameObject image_obj = Instantiate(image_prefab_obj);
		image_obj.transform.parent = x_axis_obj.transform;

		Image image = image_obj.GetComponent<Image>();
		if (sprite != null) {
			image.sprite = sprite;
		} else {
			image.enabled = false;
		}

		SubScreneCompoment sub_view = image_obj.GetComponent<SubScreneCompoment>();
		Vector3 x_location = getXInitPosition(y_locate, jump, rate);
		sub_view.initXScene (y_locate, x_location);
		components.Add(sub_view);
	}

	public Vector3 getXInitPosition(Locate locate, int jump = 0, float rate = 0.5f){
		Vector3 x_location;
		switch (locate){
		case Locate.Top:
			// Trios are spaced Screen.width * rate apart; at width 1920 and rate 0.5, jump -1 puts
			// x at 960 - 960 = 0. Locate.XCenter, which addAndLocateXComponents passes, falls to
			// the default center row.
			x_location = x_top + Screen.width * rate * Vector3.right * jump;
			break;
		case Locate.Bottom:
			x_location = x_bottom + Screen.width * rate * Vector3.right * jump;
			break;
		default:
		case Locate.YCenter:
			x_location = x_center + Screen.width * rate * Vector3.right * jump;
			break;
		}
		Utils.log(string.Format("locate: {0}, jump: {1}, x_location: {2}", 
			locate, 
			jump, 
			Utils.vector3ToString(x_location, 4)
		));
		return x_location;
	}

	public void moveXComponents(){
		++index;
		foreach (SubScreneCompoment component in components) {
			component.moveRateOfXTrack();
		}
	}

	public void hide(){
		// Hides every component in trios 0 to index, the ones stepped past. With index 1 the limit
		// is 5, so the first six are hidden; with index -1 none are.
		int max_index_sprites = index * 3 + 2;
		for (int n = 0; n < components.Count; n++) {
			if ( n > max_index_sprites || components[n].is_hidden) continue;
			components[n].hide();
		}
	}

	#endregion

	#region Y Axis
	private void initYAxis() {
		index = -1;
		y_left = new Vector3(-550, 540, 0);
		y_center = new Vector3(0, 540, 0);
		y_right = new Vector3(550, 540, 0);
	}

	public void addAndLocateYComponents(List<Sprite> sprites = null, int n_forward = 0){
		int n_trio = (sprites?.Count ?? 0) / 3;
		for (int i = 0; i < n_trio; i++) {
			addYComponent(sprites[ 3 * i ], Locate.Left, (i - n_forward));
			addYComponent(sprites[3 * i + 1], Locate.XCenter, (i - n_forward));
			addYComponent(sprites[3 * i + 2], Locate.Right, (i - n_forward));
		}
		nonBlocking.Invoke(); 
		Utils.log("nonBlocking.Invoke");
	}

	public void addYComponent(Sprite sprite = null, Locate x_locate = Locate.XCenter, int jump = 0, float rate = 0.5f){
		GameObject image_obj = Instantiate(image_prefab_obj);
		image_obj.transform.parent = y_axis_obj.transform;

		Image image = image_obj.GetComponent<Image>();
		if (sprite != null) {
			image.sprite = sprite;
		} else {
			image.enabled = false;
		}

		SubScreneCompoment sub_view = image_obj.GetComponent<SubScreneCompoment>();
		Vector3 y_location = getYInitPosition(x_locate, jump, rate);
		sub_view.initYScene (x_locate, y_location);
		components.Add(sub_view);
	}

	public Vector3 getYInitPosition(Locate locate, int jump = 0, float rate = 0.5f){
		Vector3 y_location;
		switch (locate){
		case Locate.Left:
			y_location = y_left + Screen.height * rate * Vector3.up * jump;
			break;
		case Locate.Right:
			y_location = y_right + Screen.height * rate * Vector3.up * jump;
			break;
		default:
		case Locate.XCenter:
			y_location = y_center + Screen.height * rate * Vector3.up * jump;
			break;
		}
		Utils.log(string.Format("locate: {0}, jump: {1}, y_location: {2}", 
			locate, 
			jump, 
			Utils.vector3ToString(y_location, 4)
		));
		return y_location;
	}

	public void moveYComponents(){
		++index;
		foreach (SubScreneCompoment component in components) {
			component.moveRateOfYTrack();
		}
	}
	#endregion

	#region Z Axis
	/// <summary>
	/// Builds a trapezoid: the bottom edge spans the full panel width, and the top edge is inset by
	/// x0 on each side.
	/// </summary>
	private void initZAxis(){
		index = -1;
		Rect rect = z_axis_obj.GetComponent<RectTransform>().rect;
		z_height = rect.height;
		z_bottom_width = rect.width;
		Utils.log(string.Format("width: {0:F4}, height: {1:F4}", z_bottom_width, z_height));

		z_crood_transform_vector = new Vector3(z_bottom_width / 2, z_height / 2, 0);
		z_axis_destory_y = -1 * z_height;

		//init width vars
		float x0 = Utils.cot(ConfigData.z_screen_theta) * z_height;
		// Example: with width 1200, height 600 and x0 300, the top edge runs from 300 to 900, so
		// each sixth is 100.
		float x3 = z_bottom_width - x0;
		Utils.log(string.Format("x0: {0:F4}, x3: {1:F4}", x0, x3));
		float width_six_part = (x3 - x0) / 6;

		//init top left, center and right position
		float x1 = x0 + width_six_part;
		// x1 and x2 sit one sixth in from each top corner (400 and 800 in the example), so the top
		// lanes are 200 apart.
		float x2 = x1 + 4 * width_six_part;
		z_top_left = new Vector3(x1, z_height, 0);
		z_top_right = new Vector3(x2, z_height, 0);
		z_top_center = (z_top_left + z_top_right) / 2;

		Utils.log(string.Format("z_top_left: {0}, z_top_right: {1}, z_top_center: {2}",
			z_top_left, z_top_right, z_top_center));
		//init bottom left, center and right position
		width_six_part = z_bottom_width / 6;
		// The bottom lanes sit at 1/6 and 5/6 of the full width (200 and 1000 in the example), so
		// lanes fan out toward the bottom.
		z_bottom_left = new Vector3(width_six_part, 0, 0);
		z_bottom_right = new Vector3(5 * width_six_part, 0, 0);
		z_bottom_center = (z_bottom_left + z_bottom_right) / 2;

		Utils.log(string.Format("z_bottom_left: {0}, z_bottom_right: {1}, z_bottom_center: {2}",
			z_bottom_left, z_bottom_right, z_bottom_center));

		// Each direction runs from a lane's top point to its bottom point; left is (200-400, -600)
		// = (-200, -600) in the example. moveRateOfZTrack scales these directions and zoom reads
		// the resulting height.
		z_direction_left = z_bottom_left - z_top_left;
		z_direction_right = z_bottom_right - z_top_right;
		z_direction_center = z_bottom_center - z_top_center;

		Utils.log(string.Format("z_direction_left: {0}, z_direction_right: {1}, z_direction_center: {2}",
			z_direction_left, z_direction_right, z_direction_center));

		// x is the left lane's midpoint, and y is the panel's world y; the point is then shifted
		// by the same half-size offset.
		left_scroll_zaxis = new Vector3(
			(z_top_left.x + z_bottom_left.x) / 2, 
			z_axis_obj.transform.position.y, 
			0);
		left_scroll_zaxis = screenCroodToCanvasCrood(left_scroll_zaxis);
		right_scroll_zaxis = new Vector3(
			(z_top_right.x + z_bottom_right.x) / 2, 
			z_axis_obj.transform.position.y, 
			0);
		right_scroll_zaxis = screenCroodToCanvasCrood(right_scroll_zaxis);

		Utils.log(string.Format("left_scroll_zaxis: {0}, right_scroll_zaxis: {1}",
			left_scroll_zaxis, right_scroll_zaxis));
		//init center left, center and right position
		z_center_left = (z_top_left + z_bottom_left) / 2;
		z_center_right = (z_top_right + z_bottom_right) / 2;
		z_center_center = (z_top_center + z_bottom_center) / 2;

		Utils.log(string.Format("z_center_left: {0}, z_center_right: {1}, z_center_center: {2}",
			z_center_left, z_center_right, z_center_center));

		//init left, center and right position of creation
		z_init_left = z_top_left - 1f/2f * z_direction_left;
		// Each creation point, like z_init_left above, sits half a lane direction above its top
		// point; in the example the left one is (400,600) - 0.5*(-200,-600) = (500,900). This
		// matches getZInitPosition with jump 1 and rate 0.5.
		z_init_right = z_top_right - 1f/2f * z_direction_right;
		z_init_center = z_top_center - 1f/2f * z_direction_center;
		Utils.log(string.Format("z_init_left: {0}, z_init_right: {1}, z_init_center: {2}",
			z_init_left, z_init_right, z_init_center));

		//init left, center and right position of destory
		z_destory_left = z_bottom_left + 1f / 2 * z_direction_left;
		z_destory_right = z_bottom_right + 1f / 2 * z_direction_right;
		z_destory_center = z_bottom_center + 1f / 2 * z_direction_center;
		Utils.log(string.Format("z_destory_left: {0}, z_destory_right: {1}, z_destory_center: {2}",
			z_destory_left, z_destory_right, z_destory_center));
	}

	/// <summary>
	/// Positive jumps move up the lane, against its direction, and negative jumps move down toward
	/// the bottom edge.
	/// </summary>
	public Vector3 getZInitPosition(Locate locate, int jump = 0, float rate = 0.5f){
		Vector3 z_location;
		switch (locate){
		case Locate.Left:
			z_location = z_top_left - rate * z_direction_left * jump;
			break;
		case Locate.Right:
			z_location = z_top_right - rate * z_direction_right * jump;
			break;
		default:
		case Locate.XCenter:
			z_location = z_top_center - rate * z_direction_center * jump;
			break;
		}
		Utils.log(string.Format("locate: {0}, jump: {1}, z_location: {2}", 
			locate, 
			jump, 
			Utils.vector3ToString(z_location, 4)
		));
		return z_location;
	}

	public void addZComponent(Sprite sprite = null, Locate x_locate = Locate.XCenter, int jump = 0, float rate = 0.5f){
		GameObject image_obj = Instantiate(image_prefab_obj);
		image_obj.transform.parent = z_axis_obj.transform;

		Image image = image_obj.GetComponent<Image>();
		if (sprite != null) {
			image.sprite = sprite;
		} else {
			image.enabled = false;
		}

		SubScreneCompoment sub_view = image_obj.GetComponent<SubScreneCompoment>();
		// Adds 1 to jump. addAndLocateZComponents first subtracts 1 more, so with n_forward 0 trio
		// 0 ends at jump 0, the top points, and trio 1 at jump 1, the creation points.
		Vector3 z_location = getZInitPosition(x_locate, jump + 1, rate);
		z_location = screenCroodToCanvasCrood(z_location);
		sub_view.initZScene(x_locate, z_location, new Vector3(0.1f, 0.1f, 0.1f));
		components.Add(sub_view);
	}

	public void addAndLocateZComponents(List<Sprite> sprites = null, int n_forward = 0){
		int n_trio = (sprites?.Count ?? 0) / 3;
		n_forward = n_forward + 1; // add above the Init
		for (int i = 0; i < n_trio; i++) {
			addZComponent(sprites[ 3 * i ], Locate.Left, (i - n_forward));
			addZComponent(sprites[3 * i + 1], Locate.XCenter, (i - n_forward));
			addZComponent(sprites[3 * i + 2], Locate.Right, (i - n_forward));
		}
		nonBlocking.Invoke(); 
		Utils.log("nonBlocking.Invoke");
	}

	/// <summary>
	/// index counts half-direction steps: rate 0.5 adds 1, rate 1 adds 2, and any other rate leaves
	/// index unchanged, which changes which components hide() covers.
	/// </summary>
	public void moveZComponents(float rate = 0.5f){
        if(rate == 0.5f){
            ++index;
        }else if(rate == 1f){
            index += 2;
        }
		foreach (SubScreneCompoment component in components) {
			component.moveRateOfZTrack(rate, false);
		}
	}

	public void forwardZTrack(float rate = 0.5f){
        if(rate == 0.5f){
            ++index;
        }else if(rate == 1f){
            index += 2;
        }


		foreach (SubScreneCompoment component in components) {
			component.forwardZTrack(rate);
		}
	}

	public void backwardZTrack(float rate = 0.5f){
		foreach (SubScreneCompoment component in components) {
			component.backwardZTrack(rate);
		}
	}
	#endregion

    /// <summary>
    /// Add the component by instanciate the Unity prefab
    /// </summary>
    /// <param name="scene_type">Scene type.</param>
    /// <param name="sprite">Sprite.</param>
    /// <param name="locate">Locate.</param>
    /// <param name="jump">Jump.</param>
    /// <param name="rate">Rate.</param>
	public void addComponent(SceneType scene_type, Sprite sprite = null, Locate locate = Locate.XCenter, int jump = 0, float rate = 0.5f){
		// A null sprite adds nothing here, unlike the per-axis add methods, which add an invisible
		// component.
		if (sprite != null) {
			Transform parent;
            switch(scene_type){
            case SceneType.XAxis:
                parent = x_axis_obj.transform;
                break;
            case SceneType.YAxis:
                parent = y_axis_obj.transform;
                break;
            default:
            case SceneType.ZAxis:
                parent = z_axis_obj.transform;
                break;
            }
			GameObject image_obj = Instantiate(image_prefab_obj);
			image_obj.transform.parent = parent;
			image_obj.GetComponent<Image>().sprite = sprite;

			SubScreneCompoment sub_view = image_obj.GetComponent<SubScreneCompoment>();
			Vector3 pos; 
            switch(scene_type){
            case SceneType.XAxis:
    			pos = getXInitPosition(locate, jump + 1, rate);
    			pos = screenCroodToCanvasCrood(pos);
                sub_view.initXScene(locate, pos);
                break;
            case SceneType.YAxis:
                pos = getYInitPosition(locate, jump + 1, rate);
                pos = screenCroodToCanvasCrood(pos);
                sub_view.initYScene(locate, pos);
                break;
            default:
            case SceneType.ZAxis:
                pos = getZInitPosition(locate, jump + 1, rate);
                pos = screenCroodToCanvasCrood(pos);
                sub_view.initZScene(locate, pos, new Vector3(0.1f, 0.1f, 0.1f));
                break;
            }
			components.Add(sub_view);
		}
	}

	public void destoryComponents(){
		foreach(SubScreneCompoment component in components){
			component.destory();
		}
		components.Clear();
		index = -1;
	}

	public static IEnumerator moveIEnumerator(GameObject obj, Vector3 direction, float distance, float unit = 100.0f, SceneType scene_type = SceneType.ZAxis){
		float curr_distance = 0.0f;
		// Splits the distance into unit equal steps, one per ConfigData.moving_interval. A
		// distance of 0 or less moves nothing and raises onMovingEnded at once.
		float unit_distance = distance / unit;
		while(curr_distance < distance){
			move(obj, direction, unit_distance, scene_type);
			curr_distance += unit_distance;
			yield return new WaitForSeconds(ConfigData.moving_interval);
		}
		onMovingEnded.Invoke(string.Format("{0}", scene_type));
	}

	/// <summary>
	/// On the Z track each step also rescales the component, unless it has been hidden, so its zero
	/// scale stays.
	/// </summary>
	public static void move(GameObject obj, Vector3 direction, float distance, SceneType scene_type = SceneType.ZAxis){
		toward(obj, direction, distance);
		if (scene_type == SceneType.ZAxis) {
			SubScreneCompoment component = obj.GetComponent<SubScreneCompoment>();
			if (component != null) {
				if (!component.is_hidden) {
					zoom(obj);
				}
			}
		}

	}

	public static void toward(GameObject obj, Vector3 direction, float distance){
		// Normalising makes direction give only the way of travel, with distance alone setting the
		// length of the step.
		direction = direction.normalized;
		obj.transform.localPosition += direction * distance;
	}

	public static void zoom(GameObject obj){
		// Scale grows from the panel's top (y = h/2, ratio 0, clamped to 0.1) to its bottom (y =
		// -h/2, ratio 1); with h 600, y 0 gives 0.5.
		float ratio = (z_height / 2 - obj.transform.localPosition.y) / z_height;
		ratio = Mathf.Min(Mathf.Max(ratio, 0.1f), 1f);
		obj.transform.localScale = new Vector3(ratio, ratio, ratio);
	}

	/// <summary>
	/// Uses the offset from initZAxis for every axis, including the X and Y positions in
	/// addComponent.
	/// </summary>
	public static Vector3 screenCroodToCanvasCrood(Vector3 screen_position){
		return screen_position - z_crood_transform_vector;
	}

	public static Vector3 canvasCroodToScreenCrood(Vector3 canvas_position){
		return canvas_position + z_crood_transform_vector;
	}

}
