/*
 * Connects global UnityEvents to the scene's UI and player objects, so other code can drive the
 * screen just by invoking them. Awake registers one listener per event; each toggles GameObjects,
 * swaps sprites, moves or resizes the side scrolls, plays a cutscene, or updates the score board.
 * Update ends a cutscene near its last frame and then signals the story to go on. Lane movement
 * needs initMoving (parabola constants from the orthographic camera) and onSignIn (sets
 * display_obj) before move is called. The move coroutines share is_moving and track, and each one
 * waits until no other is running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
using UnityEngine.Events;

public class View : MonoBehaviour
{
	public GameObject single;
	public GameObject choice;
	public GameObject anime;
	public GameObject kfc;

	public KinectManager km;
	public PlayerManager pm;
	/// <summary>
	/// Set in onSignIn to player 0's GameObject; the movement coroutines write its position, so a
	/// move before sign-in has no object to move.
	/// </summary>
	private GameObject display_obj;
	public Camera model_camera;

	public GameObject game_project;
	public GameObject game_story;
	public GameObject editor;
	public GameObject project_panel;

	public GameObject map;
	public GameObject background;
	public GameObject entrance;
	public GameObject game_scene;
	private bool enable_player_renderer = true;
	public GameObject player_renderer;

	public GameObject scroll_obj;
	public GameObject top_scroll;
	public GameObject left_scroll;
	public Image left_image;
	public GameObject right_scroll;
	public Image right_image;

	public GameObject correct_image;
	public GameObject wrong_image;
	public GameObject success_image;
	public GameObject fail_image;

	public HintManager hm;
	public GameObject score_board_obj;
	private ScoreBoard score_board;

	public static readonly Vector3 left_scroll_origin = new Vector3(-700, 0, 0);
	public static readonly Vector3 right_scroll_origin = new Vector3(700, 0, 0);
	public static readonly Vector3 scroll_origin_szie = new Vector3(300, 300, 0);
	public static readonly Vector3 scroll_zaxis_szie = new Vector3(150, 150, 0);

	public static StringEvent onAnime = new StringEvent();

	public static UnityEvent onBackToHomePage = new UnityEvent();
	public static UnityEvent onSignIn = new UnityEvent();
	public static BooleanEvent onEdit = new BooleanEvent();
	public static UnityEvent onSwitchKinectUserMap = new UnityEvent();

	public static StringEvent onSwitchGameFramework = new StringEvent();

	public static GameLevelEvent onSwitchGame = new GameLevelEvent();
	public static ViewSpriteEvent onChangeSprite = new ViewSpriteEvent();
	public static ViewStringEvent onSwitchSprite = new ViewStringEvent();
	public static ViewVector3Event onLocateSprite = new ViewVector3Event();
	public static ViewVector3Event onSizeSprite = new ViewVector3Event();
	public static StringEvent onMoving = new StringEvent();

	public static StringEvent onGuiMessage = new StringEvent();

	public static UnityEvent onResetScore = new UnityEvent();
	public static ScoreBoardEvent onDisplayScore = new ScoreBoardEvent();

	public static UnityEvent onGameEnd = new UnityEvent();

	//---------------------------------------------------GUI-----------------------------------------------
	string gui = "";        // GUI 所显示的语句
	//---------------------------------------------------GUI-----------------------------------------------

	//---------------------------------------------------Moving方法相关内容，在InitMoving方法中初始化------
	float a;                // y = ax^2 + c, a < 0
	/// <summary>
	/// Height of the jump arc above the lane baseline; initMoving derives the parabola coefficient
	/// a from it.
	/// </summary>
	readonly float c = ConfigData.moving_jump_height;   // 玩家模型向上跳跃时能到达的最大高度
	float step;             // 每一步移动的距离
	float orthogonal_width; // 高 * 屏幕的宽高比 = 宽

	float r;                // y = ax^2 + c的横坐标的取值范围：(-r, r)
	float x0;               // track0的x坐标范围：(x0, x1)
	float x1;               // track1的x坐标范围：（x1, x3)
	float x3;               // trackt2的x坐标范围：(x3, x4)
	/// <summary>
	/// Lane centres are x0 = -2r (track 0), 0 (track 1) and x4 = 2r (track 2); x1 and x3 are the
	/// arc apexes halfway between them.
	/// </summary>
	float x4;

	bool is_moving = false;
	int track = 1;          // 当前所处的轨道，玩家模型初始处于中间轨道
	//---------------------------------------------------Moving方法相关内容---------------------------------

	public readonly float Y_REGULATION = -1f;
	/// <summary>
	/// Every position the movement coroutines write uses this z, and Y_REGULATION is added to each
	/// computed y, so a resting model sits at y = -1.
	/// </summary>
	public readonly float Z_POSITION = -8.55f;


	/// <summary>
	/// Every listener added here goes on a static event, so calling Awake a second time would add a
	/// second copy of each.
	/// </summary>
	public void Awake()
	{
		score_board = score_board_obj.GetComponent<ScoreBoard>();

		onBackToHomePage.AddListener(() =>
		{
			game_story.SetActive(false);
			game_project.SetActive(false);

			player_renderer.SetActive(false);
			kfc.SetActive(false);

			entrance.SetActive(true);
		});

		onSignIn.AddListener(() =>
		{
			Utils.log("onSignIn");
			entrance.SetActive(false);
			game_project.SetActive(true);


			player_renderer.SetActive(true);
			kfc.SetActive(true);


			// 把玩家模型的对象赋值给display_obj
			display_obj = pm.getPlayer(0).gameObject;
		});

		onEdit.AddListener((bool is_editing) =>
		{
			Utils.log(string.Format("onEdit, is editing: {0}", is_editing));
			entrance.SetActive(!is_editing);
			background.SetActive(!is_editing);

			editor.SetActive(is_editing);
			project_panel.SetActive(is_editing);
		});


		onSwitchKinectUserMap.AddListener(() =>
        {
			// Both flags are flipped together, so each call swaps which Kinect map is shown;
			// calling it twice restores the first state.
			km.displayUserMap = !km.displayUserMap;
			km.displayColorMap = !km.displayColorMap;
		});


		onSwitchGameFramework.AddListener((string command) =>
		{
			Utils.log("onSwitchGameFramework: " + command);
			// Only "on", in any case, enables; any other string disables.
			bool is_active = command.ToLower().Equals("on");

			game_story.SetActive(is_active);
		});


		// 播放故事中的动画过场
		onAnime.AddListener((string video_path) =>
		{
			Utils.log("onAnime: " + video_path);

			// 关闭用户宫格图，玩家模型
			player_renderer.SetActive(false);
			// Paired with the second invoke in Update when the clip ends, which restores the map
			// display.
			onSwitchKinectUserMap.Invoke();

			anime.SetActive(true);
			// vp is assigned before is_anime_playing is set, so Update only reads vp after a clip
			// has started.
			vp = anime.GetComponent<VideoPlayer>();

			vp.url = video_path;
			vp.Play();
			is_anime_playing = true;
		});

		// 切换游戏关卡event
		onSwitchGame.AddListener((GameType anchor, string command) =>
		{
			Utils.log(string.Format("onSwitchGame: {0} | {1}", anchor, command));
			bool is_active = command.ToLower().Equals("on");

			// Anchors with no case here are ignored.
			switch (anchor)
			{
				case GameType.Single:
					single.SetActive(is_active);
					break;

				case GameType.Choice:
					choice.SetActive(is_active);
					break;

				case GameType.Anime:
					anime.SetActive(is_active);
					break;
			}
		});

		// 让指定视图组件切换图片
		onChangeSprite.AddListener((EView anchor, Sprite sprite) =>
		{
			Utils.log(string.Format("onChangeSprite anchor: {0}", anchor));
			Image image;

			switch (anchor)
			{
				case EView.Background: image = background.GetComponent<Image>(); break;
				case EView.Correct: image = correct_image.GetComponent<Image>(); break;
				case EView.Wrong: image = wrong_image.GetComponent<Image>(); break;
				case EView.Success: image = success_image.GetComponent<Image>(); break;
				case EView.Fail: image = fail_image.GetComponent<Image>(); break;
				case EView.LeftScroll: image = left_image; break;
				case EView.RightScroll: image = right_image; break;

				// Any anchor not listed above, TopScroll included, changes the top scroll's image.
				default: image = top_scroll.GetComponent<Image>(); break;
			}

			image.sprite = sprite;
		});

		// 让指定视图组件落入视图
		onSwitchSprite.AddListener((EView anchor, string command) =>
		{
			Utils.log(string.Format("onSwitchSprite anchor: {0}, command: {1}", anchor, command));
			bool is_active = command.ToLower().Equals("on");

			// As with onSwitchGame, an anchor with no case here does nothing.
			switch (anchor)
			{
				case EView.Background:
					background.SetActive(is_active);
					break;

				case EView.PlayerRenderer:
					player_renderer.SetActive(is_active);
					break;

				case EView.TopScroll:
					top_scroll.SetActive(is_active);
					break;

				case EView.LeftScroll:
					left_scroll.SetActive(is_active);
					break;

				case EView.RightScroll:
					right_scroll.SetActive(is_active);
					break;

				case EView.Correct:
					correct_image.SetActive(is_active);
					break;

				case EView.Wrong:
					wrong_image.SetActive(is_active);
					break;

				case EView.Success:
					success_image.SetActive(is_active);
					break;

				case EView.Fail:
					fail_image.SetActive(is_active);
					break;
			}
		});

		// 传入视图组件及其相对于自己本身的局部坐标，以传入的坐标为展示中心，展示视图组件
		// 用于定位在摄像头画幅里展示图片的地方
		onLocateSprite.AddListener((EView anchor, Vector3 position) =>
		{
			switch (anchor)
			{
				case EView.LeftScroll: left_scroll.transform.localPosition = position; break;
				case EView.RightScroll: right_scroll.transform.localPosition = position; break;
			}
		});

		// 更改视图组件的大小
		onSizeSprite.AddListener((EView anchor, Vector3 vector) =>
		{
			// Only x and y are used, as the RectTransform's width and height; z is dropped.
			Vector2 dimension = new Vector2(vector.x, vector.y);
			switch (anchor)
			{
				case EView.LeftScroll: left_scroll.GetComponent<RectTransform>().sizeDelta = dimension; break;
				case EView.RightScroll: right_scroll.GetComponent<RectTransform>().sizeDelta = dimension; break;
			}
		});

		// 控制角色模型的lane移动
		onMoving.AddListener((string direction) =>
		{
			move(direction);
		});

		// 用于展示gui信息
		onGuiMessage.AddListener((string message) =>
		{
			gui = message;
		});

		// GameLib用于重置分数板
		onResetScore.AddListener(() =>
		{
			score_board.initScoreBoard();
		});

		// GameLib用于传入数据，以显示分数板
		onDisplayScore.AddListener((string anchor, PoseLabel label, float score) =>
		{
			score_board_obj.SetActive(true);
			Utils.log(string.Format("anchor: {0}, label: {1}, score: {2}", anchor, label, score));
			// PoseLabel.None means the score is a star rating kept as a float; any other label is
			// a count, and the cast truncates, so 3.9 is shown as 3.
			if (label == PoseLabel.None)
			{
				score_board.setStars(anchor, score);
			}
			else
			{
				score_board.setCount(anchor, label, (int)score);
			}
		});

		ScoreBoard.onCloseScoreBoard.AddListener(() =>
		{
			score_board_obj.SetActive(false);
		});

		// CustomizationView、View和ScoreBoard用于关闭场景流程
		onGameEnd.AddListener(() =>
		{
			CustomizationView.onGameEnd.Invoke();
		});
	}

	void Start()
	{

	}


	void FixedUpdate()
	{

	}

	// 控制视频动画
	bool is_anime_playing = false;
	private VideoPlayer vp;
	void Update()
	{
		// The clip counts as finished five frames before its end. Casting frameCount to long keeps
		// the subtraction signed. The frameCount > 0 check stops the test from passing while the
		// length is still zero, when the threshold would be -5.
		if (is_anime_playing && vp.frameCount > 0 && vp.frame >= ((long)vp.frameCount - 5))
		{
			is_anime_playing = false;

			// 回复角色模型及用户宫格图
			anime.SetActive(false);
			player_renderer.SetActive(true);
			onSwitchKinectUserMap.Invoke();

			// Clearing the flag first means this block runs once per clip.
			Story.onNextStage.Invoke();
		}

		if(Input.GetKeyDown(KeyCode.G))
        {
			onSwitchKinectUserMap.Invoke();
			// This also flips the Kinect map, so G swaps the player model and the map view
			// together.
			enable_player_renderer = !enable_player_renderer;

			string command = enable_player_renderer ? "on" : "off";
			onSwitchSprite.Invoke(EView.PlayerRenderer, command);
		}
	}

	public void OnGUI()
	{
		// These settings are reapplied on every OnGUI call; an empty gui string draws nothing
		// visible.
		GUI.skin.label.fontSize = 60;   // 设置GUI的字体大小
		GUI.color = Color.black;
		// 设置GUI的位置及大小
		GUILayout.Label(gui, GUILayout.Width(Screen.width), GUILayout.Height(Screen.height));
	}

	public void selectHint(params PoseLabel[] labels)
	{

		// Passes the labels straight to the HintManager.
		hm.selectHint(labels);
	}

	public void stopVideo()
	{
		hm.stopVideo();
	}



	//--------------------------------从这里开始是player Moving的方法-----------------------------------------------

	// 初始化方法
	public void initMoving()
	{
		// Example: orthographicSize 5 and aspect 16/9 give height 10 and width 17.78, so r = 2.963
		// and the outer lanes sit at ±5.93. The screen width is split into six units of r, and
		// each lane is 2r wide.
		float height = model_camera.orthographicSize * 2;
		orthogonal_width = height * model_camera.aspect;
		r = orthogonal_width / 6;

		// Choosing a = -c/r² makes the arc a(x - apex)² + c reach 0 at apex ± r and c at the apex.
		// So a lane change of 2r starts and ends at the baseline and peaks halfway. With c = 1 and
		// r = 2.963, a ≈ -0.114.
		a = -c / Mathf.Pow(r, 2);
		// One lane change takes smooth_moving_step steps; with 20 steps and r = 2.963, each step
		// is 0.296.
		step = 2 * r / ConfigData.smooth_moving_step;

		Utils.log(string.Format("step: {0}, smooth_moving_step: {1}", step, ConfigData.smooth_moving_step));

		x0 = -2 * r;
		x1 = -r;
		x3 = r;
		x4 = 2 * r;

		Utils.log(string.Format("width: {0:F4}, r: {1:F4}, display_height: {2:F4}", orthogonal_width, r, height));
	}

	public void move(string direction)
	{
		Utils.log(string.Format("mokou: {0}, track: {1}", direction, track));

		// The coroutine is chosen from track as it is now. "left" on track 2 and "right" on track
		// 0 start nothing. Any other string moves one lane toward the centre, or jumps in place
		// when already there.
		switch (direction)
		{
			case "left":
				if (track == 0)
				{
					StartCoroutine(moveUp());
					Debug.Log("left-left->to up");
				}
				else if (track == 1)
				{
					StartCoroutine(moveLeft());
					Debug.Log("center-left->to left");
				}
				break;

			case "right":
				if (track == 1)
				{
					StartCoroutine(moveRight());
					Debug.Log("center-right->to right");
				}
				else if (track == 2)
				{
					StartCoroutine(moveUp());
					Debug.Log("right-right->to up");
				}
				break;

			default:
				if (track == 0)
				{
					StartCoroutine(moveRight());
					Debug.Log("left-center->to right");
				}
				else if (track == 1)
				{
					StartCoroutine(moveUp());
					Debug.Log("center-center->to up");
				}
				else
				{
					StartCoroutine(moveLeft());
					Debug.Log("right-center->to left");
				}
				break;
		}
	}

	IEnumerator moveLeft()
	{
		while (is_moving)
		{
			Utils.warn("Player model is still moving! Wait...");
			yield return null;
		}

		is_moving = true;
		float x_apex = 0, y, x_from = 0, x_stop = 0;

		// If track is 0, the from, stop and apex values stay 0, so the loop body never runs and
		// the model does not move.
		if (track == 1)
		{
			x_from = 0;
			x_stop = x0;
			x_apex = x1;
		}
		else if (track == 2)
		{
			x_from = x4;
			x_stop = 0;
			x_apex = x3;
		}

		// A move queued while the model already reached the outer track leaves it there.
		track = Mathf.Max(track - 1, 0);

		for (float x = x_from; x > x_stop;)
		{
			x -= step;
			// Once x is within 0.05 of the stop, or past it, x snaps to the stop. The last frame
			// then lands exactly on the lane centre and ends the loop.
			if (x - x_stop < 0.05f)
			{
				x = x_stop;
			}
			y = yFunc(x, a, x_apex, c) + Y_REGULATION;
			display_obj.transform.position = new Vector3(x, y, Z_POSITION);
			// Each step waits moving_interval, so a lane change lasts about smooth_moving_step ×
			// moving_interval seconds.
			yield return new WaitForSeconds(ConfigData.moving_interval);
		}
		is_moving = false;
	}

	IEnumerator moveRight()
	{
		while (is_moving)
		{
			Utils.warn("Player model is still moving! Wait...");
			yield return null;
		}

		is_moving = true;

		float x_apex = 0, y, x_from = 0, x_stop = 0;

		// If track is 2, the values all stay 0 and no frame is written, mirroring moveLeft.
		if (track == 1)
		{
			x_from = 0;
			x_stop = x4;
			x_apex = x3;
		}
		else if (track == 0)
		{
			x_from = x0;
			x_stop = 0;
			x_apex = x1;
		}

		// A move queued while the model already reached the outer track leaves it there.
		track = Mathf.Min(track + 1, 2);

		for (float x = x_from; x < x_stop;)
		{
			x += step;
			// Same snap as in moveLeft, mirrored for the rising x.
			if (x_stop - x < 0.05f)
			{
				x = x_stop;
			}
			y = yFunc(x, a, x_apex, c) + Y_REGULATION;
			display_obj.transform.position = new Vector3(x, y, Z_POSITION);
			yield return new WaitForSeconds(ConfigData.moving_interval);
		}

		is_moving = false;
	}

	IEnumerator moveUp()
	{
		while (is_moving)
		{
			Utils.warn("Player model is still moving! Wait...");
			yield return null;
		}

		is_moving = true;

		// The model's x stays fixed here; only the arc's y is used.
		float y, current_x = display_obj.transform.position.x;

		// Reuses the centre-to-left-lane arc for its height over time, so a jump matches a lane
		// change in height and duration.
		float x_start = 0;
		float x_stop = x0;
		float x_apex = x1;

		for (float x = x_start; x > x_stop;)
		{
			x -= step;
			if (x - x_stop < 0.05f)
			{
				x = x_stop;
			}
			y = yFunc(x, a, x_apex, c) + Y_REGULATION;
			display_obj.transform.position = new Vector3(current_x, y, Z_POSITION);
			yield return new WaitForSeconds(ConfigData.moving_interval);
		}

		is_moving = false;
	}

	/// <summary>
	/// Here b is the apex x. Example: a = -0.114, b = -2.963, c = 1 at x = 0 gives -0.114 × 8.78 +
	/// 1 ≈ 0.
	/// </summary>
	public float yFunc(float x, float a, float b, float c)
	{
		return (a * Mathf.Pow(x - b, 2) + c);
	}
	//--------------------------------从这里开始是player Moving的方法-----------------------------------------------
}
