/*
 * Writes and reads the game's configuration files and gives quick manual checks of the view. On
 * Start it builds a config name from enum values and then runs one routine chosen by an integer
 * tag. Most routines fill a GameConfigRecorder with asset paths, per-round image lists and pose
 * pairs and save it. Others write a story list or a project list, and the load routines read a
 * saved config back, log every round's choice and push sprites through the static View events and
 * music through the AudioManager. The config_name field links them: Start sets it before the
 * dispatch, the save routines write under it (the tag 1 routine rewrites it per recorder), and the
 * load routines read by it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// am and subview are public and never assigned in this class, so they must be set from outside
/// before Update's key handlers or the load routines run, or those calls will throw.
/// </summary>
public class GameConfigTest : Test {
	public AudioManager am;
	public SubView subview;
	/// <summary>
	/// Set in Start before any routine runs; the save and load routines depend on that order, since
	/// calling them earlier would use a null name.
	/// </summary>
	string config_name;
	/// <summary>
	/// Starts true and only ever changes to false, when SubView.nonBlocking fires; nothing in this
	/// class sets it back.
	/// </summary>
	bool is_blocking = true;
	/// <summary>
	/// Holds the exact delegate handed to AddListener, because UnityEvent.RemoveListener only
	/// removes a listener equal to the one added.
	/// </summary>
	UnityEngine.Events.UnityAction non_blocking_listener;

	void Awake () {
		// The assignment inside the call stores the lambda in non_blocking_listener and subscribes
		// it in one step, so OnDestroy can hand back the same instance.
		SubView.nonBlocking.AddListener (non_blocking_listener = () => {
			this.is_blocking = false;
		});
	}

	void OnDestroy () {
		// nonBlocking is reached through the type, so it outlives this object; without this
		// removal the static event would keep calling a lambda on a destroyed component.
		SubView.nonBlocking.RemoveListener (non_blocking_listener);
	}

	void Start() {
		GameType game_type = GameType.Choice;
		SceneType scene_type = SceneType.ZAxis;
		Customization customization = Customization.BacktoStone;
		Mode mode = Mode.Create;
		// Each enum is cast to its integer value and a fixed suffix follows the underscore; for
		// example, enum values 3, 2 and 1 give "G3S2C1_" plus the suffix.
		config_name = $"G{(int)game_type}S{(int)scene_type}C{(int)customization}_{"KudouShinichi1"}";
		// Packs the four enum values into decimal digits, in the same digit layout as the case
		// labels below; with hypothetical values GameType 3, SceneType 0, Customization 1 and Mode
		// 0 the sum is 3000 + 0 + 10 + 0 = 3010.
		int tag = 1000 * (int)game_type + 100 * (int)scene_type + 10 * (int)customization + (int)mode;
		// The packed value is overwritten here, so the switch always receives 2 and only the
		// story-list routine runs; the digit formula above no longer decides the branch.
		tag = 2;
		Utils.log ($"tag: {tag}"); 
		// There is no default branch, so a tag that matches no case does nothing. Cases 3001 and
		// 3011 start async routines that Start does not await, so Start returns while the config
		// is still loading.
		switch (tag) {
		case 1:
			createRedHat ();
			break;
		case 2:
			createRedHatStory ();
			break;
		case 3:
			createProject ();
			break;
		case 4:
			testConfig ();
			break;

		case 2100:
			createSingleXAxisNone ();
			break;
		case 3000:
			createChoiceMotionlessNone ();
			break;
		case 3001:
			this.testChoiceMotionlessNone ();
			break;
		case 3010:
			createChoiceMotionlessMemoryStrategy ();
			break;
		case 3011:
			this.testChoiceMotionlessMemoryStrategy ();
			break;
		}
	}

	void Update() {
		// GetKeyDown is true only on the frame a key goes down, so holding W moves the track once,
		// not once per frame; each press moves it 0.5 forward.
		if (Input.GetKeyDown (KeyCode.W)) {
			subview.forwardZTrack (0.5f);
		}
		if (Input.GetKeyDown (KeyCode.S)) {
			// Mirrors the W handler with the same 0.5 step, so one W press followed by one S press
			// is meant to cancel out.
			subview.backwardZTrack (0.5f);
		}
		if (Input.GetKeyDown (KeyCode.D)) {
			// D calls the SubView method under its own spelling; each press triggers it once.
			subview.destoryComponents ();
		}
	}

	/// <summary>
	/// Calls the base Test implementation first, then logs this class's name, so the base output
	/// comes before this line.
	/// </summary>
	public override void virtualTest () {
		base.virtualTest ();
		Utils.log ("GameConfigTest");
	}

	/// <summary>
	/// Joins StreamingAssets, a type folder and the relative path; for example
	/// pathToFile("Correct.wav", type: "Music") gives StreamingAssets/Music/Correct.wav. If
	/// sub_path were rooted, Path.Combine would drop the earlier parts.
	/// </summary>
	string pathToFile(string sub_path, string type="Image") {
		return System.IO.Path.Combine(Application.streamingAssetsPath, type, sub_path);
	}


	/// <summary>
	/// Saves a Single, XAxis config with eight rounds. Each one-image inner list lines up by index
	/// with one Options entry: four use RaiseTwoHands and four use Squat, each with None on the
	/// right. All paths are full StreamingAssets paths.
	/// </summary>
	void createSingleXAxisNone () {
		GameConfigRecorder recorder = new GameConfigRecorder (
			GameType.Single, SceneType.XAxis, Customization.None,
			pathToFile("RedHat/Game3.wav", type: "Music"), 70, 
			pathToFile ("RedHat/BG34.png"), null, true, false,
			new List<List<string>> () {
				new List<string> () { pathToFile("KudouShinichi/cloth1.png") },
				new List<string> () { pathToFile("KudouShinichi/cloth2.png") },
				new List<string> () { pathToFile("KudouShinichi/cloth3.png") },
				new List<string> () { pathToFile("KudouShinichi/cloth4.png") },
				new List<string> () { pathToFile("KudouShinichi/pant1.png") },
				new List<string> () { pathToFile("KudouShinichi/pant2.png") },
				new List<string> () { pathToFile("KudouShinichi/pant3.png") },
				new List<string> () { pathToFile("KudouShinichi/pant4.png") }
			},
			new List<Options> () {
				new Options () { left=PoseLabel.RaiseTwoHands, right=PoseLabel.None },
				new Options () { left=PoseLabel.RaiseTwoHands, right=PoseLabel.None },
				new Options () { left=PoseLabel.RaiseTwoHands, right=PoseLabel.None },
				new Options () { left=PoseLabel.RaiseTwoHands, right=PoseLabel.None },
				new Options () { left=PoseLabel.Squat, right=PoseLabel.None },
				new Options () { left=PoseLabel.Squat, right=PoseLabel.None },
				new Options () { left=PoseLabel.Squat, right=PoseLabel.None },
				new Options () { left=PoseLabel.Squat, right=PoseLabel.None },
			}, 
			null, 1, 3, true,
			new List<string> () {
				pathToFile ("RedHat/Correct.png"),
				pathToFile ("RedHat/Wrong.png"),
				pathToFile ("RedHat/Success.png"),
				pathToFile ("RedHat/Fail.png")
			}, new List<string> () {
				pathToFile ("Correct.wav", type: "Music"),
				pathToFile ("Wrong.wav", type: "Music"),
				pathToFile ("Success.wav", type: "Music"),
				pathToFile ("Fail.wav", type: "Music")
			},
			new List<float> () { 30, 30, 70, 70 },
			300, 100, 0, 1, 0,
			0, 0.8f, 0.25f);
		// Saves under the name Start built, so running this routine from any other entry point
		// would need config_name set first.
		recorder.save (config_name);
	}

	/// <summary>
	/// Builds a Choice, Motionless, MemoryStrategy config with three rounds. Each round has the
	/// same two question images and the same Wave/RaiseTwoHands pair, and the answer-image argument
	/// is null.
	/// </summary>
	void createChoiceMotionlessMemoryStrategy () {
		PoseLabel pose_left = PoseLabel.Wave;
		PoseLabel pose_right = PoseLabel.RaiseTwoHands;
		// The four result-image entries are empty strings while the four sounds are real paths, so
		// this config carries sounds without matching images.
		GameConfigRecorder recorder = new GameConfigRecorder (
			GameType.Choice, SceneType.Motionless, Customization.MemoryStrategy,
			pathToFile("RedHat/Game2.wav", type: "Music"), 70, 
			pathToFile ("RedHat/BG12.png"), null, true, false,
			new List<List<string>> () {
				new List<string> () { pathToFile("RedHat/Question0.png"), pathToFile("RedHat/Question1.png") },
				new List<string> () { pathToFile("RedHat/Question0.png"), pathToFile("RedHat/Question1.png") },
				new List<string> () { pathToFile("RedHat/Question0.png"), pathToFile("RedHat/Question1.png") },
			},
			new List<Options> () {
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
			}, 
			null, 0, 3, false,
			new List<string> () {
				"",
				"",
				"",
				""
			}, new List<string> () {
				pathToFile ("Correct.wav", type: "Music"),
				pathToFile ("Wrong.wav", type: "Music"),
				pathToFile ("Success.wav", type: "Music"),
				pathToFile ("Fail.wav", type: "Music")
			},
			new List<float> () { 30, 30, 70, 70 },
			300, 0, 30, 1, 0.5f, 0.5f,
			0.5f, 0.25f);
		// Writes to the same config_name as the tag 3011 loader reads, so running this routine
		// first gives that loader a file to open.
		recorder.save (config_name);
	}

	/// <summary>
	/// Loads the config named in Start, rebuilds its questions and shows one memory round. It
	/// awaits the load before touching config, so the View calls and music only start after the
	/// file has been read.
	/// </summary>
	async Task testChoiceMotionlessMemoryStrategy () {
		Utils.log ("config_name: " + config_name);
		var config = await GameConfig.load (config_name);
		Utils.log ("GameConfig loaded.");
		// ChoiceQuestion is built from the loaded keys, values, per-key answer sprites and shuffle
		// flag; with shuffle on, the logged answers can differ from run to run.
		Question answers = new ChoiceQuestion (config.sprite_keys, config.values, config.sprite_values, config.shuffle);
		Utils.log ("answers: " + Utils.listToString2 (answers.getAnswers ()));
		var total_numbers = answers.getTotalNumber ();
		// rounds is read once from getTotalNumber's count, and each inner loop runs as many times
		// as that round's entry; with counts [2, 3] it logs five choices, round 0 numbers 0–1 and
		// round 1 numbers 0–2.
		for (int round = 0, rounds = total_numbers.Count; round < rounds; round++) {
			int numbers = total_numbers [round];
			for (int number = 0; number < numbers; number++) {
				var choice = answers.getChoice (round, number);
				// Item2 carries the left and right poses of each choice; the loop only logs them
				// and does not change the question.
				Utils.log ($"round: {round}, number: {number}, left: {choice.Item2.left}, right: {choice.Item2.right}");
			}
		}
		// 背景
		View.onSwitchSprite.Invoke (EView.Background, "on");
		// The background sprite comes from the loaded config, so a different config shows a
		// different background with no code change.
		View.onChangeSprite.Invoke (EView.Background, config.background_image);
		int total_round = answers.getTotalRound ();
		List<int> total_number = answers.getTotalNumber ();
		Utils.log ($"round: {total_round}, numbers: {Utils.listToString(total_number)}");
		// Indices are zero-based as in the loop above, so (1, 0) is the first item of the second
		// round; the loaded config needs at least two rounds or this call has nothing to return.
		var shown_choice = answers.getChoice (1, 0);
		Utils.log ($"left: {shown_choice.Item2.left}, right: {shown_choice.Item2.right}");
		// 记忆
		View.onSwitchSprite.Invoke (EView.TopScroll, "on");
		// Only the top scroll receives the question image in this memory flow; unlike the tag 3001
		// routine, the left and right scrolls are neither switched on nor changed.
		View.onChangeSprite.Invoke (EView.TopScroll, shown_choice.Item1.question);
		// 闯关
		View.onSwitchSprite.Invoke (EView.Correct, "on");
		View.onChangeSprite.Invoke (EView.Correct, config.correct_image);
		// Plays the configured background music on a loop through the externally assigned
		// AudioManager, so am must be set before this point.
		am.playOnLoop (config.background_music);
	}

	/// <summary>
	/// Six Choice rounds with one question image each and the same Squat/Kick pair. The third list
	/// gives two answer images per round; for example round 0 pairs 1_4.png with 3_4.png.
	/// </summary>
	void createChoiceMotionlessNone () {
		PoseLabel pose_left = PoseLabel.Squat;
		PoseLabel pose_right = PoseLabel.Kick;
		GameConfigRecorder recorder = new GameConfigRecorder (
			GameType.Choice, SceneType.Motionless, Customization.None,
			pathToFile("RedHat/Game5.wav", type: "Music"), 70, 
			pathToFile ("RedHat/BG56.png"), null, true, false,
			new List<List<string>> () {
				new List<string> () { pathToFile("Game56/Question5-1.png") },
				new List<string> () { pathToFile("Game56/Question5-2.png") },
				new List<string> () { pathToFile("Game56/Question5-3.png") },
				new List<string> () { pathToFile("Game56/Question5-4.png") },
				new List<string> () { pathToFile("Game56/Question5-5.png") },
				new List<string> () { pathToFile("Game56/Question5-6.png") },
			},
			new List<Options> () {
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
			}, 
			new List<List<string>> () {
				new List<string> () { pathToFile("Game56/1_4.png"), pathToFile("Game56/3_4.png") },
				new List<string> () { pathToFile("Game56/2_2.png"), pathToFile("Game56/2_1.png") },
				new List<string> () { pathToFile("Game56/2_6.png"), pathToFile("Game56/3_6.png") },
				new List<string> () { pathToFile("Game56/1_3.png"), pathToFile("Game56/4_3.png") },
				new List<string> () { pathToFile("Game56/1_4.png"), pathToFile("Game56/1_3.png") },
				new List<string> () { pathToFile("Game56/3_1.png"), pathToFile("Game56/1_1.png") },
			}, 0, 3, false,
			new List<string> () {
				pathToFile ("RedHat/Correct.png"),
				pathToFile ("RedHat/Wrong.png"),
				pathToFile ("RedHat/Success.png"),
				pathToFile ("RedHat/Fail.png")
			}, new List<string> () {
				pathToFile ("Correct.wav", type: "Music"),
				pathToFile ("Wrong.wav", type: "Music"),
				pathToFile ("Success.wav", type: "Music"),
				pathToFile ("Fail.wav", type: "Music")
			},
			new List<float> () { 30, 30, 70, 70 },
			300, 100, 0, 1, 0,
			0, 0.8f, 0.25f);
		// Saved under Start's config_name, the same name the tag 3001 loader reads back.
		recorder.save (config_name);
	}

	/// <summary>
	/// Same load, rebuild and logging steps as the memory routine, then shows one full choice
	/// screen with question, both answers and the wrong-answer image.
	/// </summary>
	async Task testChoiceMotionlessNone () {
		Utils.log ("config_name: " + config_name);
		var config = await GameConfig.load (config_name);
		Question answers = new ChoiceQuestion (config.sprite_keys, config.values, config.sprite_values, config.shuffle);
		Utils.log ("answers: " + Utils.listToString2 (answers.getAnswers ()));
		var total_numbers = answers.getTotalNumber ();
		for (int round = 0, rounds = total_numbers.Count; round < rounds; round++) {
			int numbers = total_numbers [round];
			for (int number = 0; number < numbers; number++) {
				var choice = answers.getChoice (round, number);
				Utils.log ($"round: {round}, number: {number}, left: {choice.Item2.left}, right: {choice.Item2.right}");
			}
		}
		// 背景
		View.onSwitchSprite.Invoke (EView.Background, "on");
		View.onChangeSprite.Invoke (EView.Background, config.background_image);
		int total_round = answers.getTotalRound ();
		List<int> total_number = answers.getTotalNumber ();
		Utils.log ($"round: {total_round}, numbers: {Utils.listToString(total_number)}");
		// (2, 0) is the first item of the third round, so the loaded config needs at least three
		// rounds.
		var shown_choice = answers.getChoice (2, 0);
		Utils.log ($"left: {shown_choice.Item2.left}, right: {shown_choice.Item2.right}");
		// 闯关
		View.onSwitchSprite.Invoke (EView.TopScroll, "on");
		// All three scrolls are switched on before any sprite is set, then each gets one part of
		// the chosen item: the question on top, Item1.left on the left and Item1.right on the
		// right.
		View.onSwitchSprite.Invoke (EView.LeftScroll, "on");
		View.onSwitchSprite.Invoke (EView.RightScroll, "on");
		View.onChangeSprite.Invoke (EView.TopScroll, shown_choice.Item1.question);
		View.onChangeSprite.Invoke (EView.LeftScroll, shown_choice.Item1.left);
		View.onChangeSprite.Invoke (EView.RightScroll, shown_choice.Item1.right);
		// Shows the config's wrong-answer image to check that overlay, while the memory routine
		// shows the correct one.
		View.onSwitchSprite.Invoke (EView.Wrong, "on");
		View.onChangeSprite.Invoke (EView.Wrong, config.wrong_image);
		am.playOnLoop (config.background_music);
	}

	/// <summary>
	/// Saves six Choice, Motionless configs in a row, each under its own name. The first two use
	/// MemoryStrategy with three rounds of two question images; the last four use
	/// Customization.None with six rounds, one question image and two answer images each.
	/// </summary>
	void createRedHat () {
		float target_width     = 1f;
		float animation_width  = 1f;
		float target_weight    = 1f;
		float animation_weight = 1f;
		float play_background_time = 0.5f;
		float success_rate = 1f;
		// The pose pair and recorder are declared once and reassigned before each recorder is
		// built, so every Options list captures the values current at that point.
		PoseLabel pose_left;
		PoseLabel pose_right;
		GameConfigRecorder recorder;

		// main1
		pose_left  = PoseLabel.RaiseTwoHands;
		pose_right = PoseLabel.Hop;
		recorder = new GameConfigRecorder (
			GameType.Choice, SceneType.Motionless, Customization.MemoryStrategy,
			pathToFile("RedHat/Game1.wav", type: "Music"), 70, 
			pathToFile ("RedHat/BG12.png"), null, true, false,
			new List<List<string>> () {
				new List<string> () { pathToFile("RedHat/Question0.png"), pathToFile("RedHat/Question1.png") },
				new List<string> () { pathToFile("RedHat/Question0.png"), pathToFile("RedHat/Question1.png") },
				new List<string> () { pathToFile("RedHat/Question0.png"), pathToFile("RedHat/Question1.png") },
			},
			new List<Options> () {
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
			}, 
			null, 0, 3, true,
			new List<string> () {
				pathToFile ("RedHat/Correct.png"),
				pathToFile ("RedHat/Wrong.png"),
				pathToFile ("RedHat/Success.png"),
				pathToFile ("RedHat/Fail.png")
			}, new List<string> () {
				pathToFile ("Correct.wav", type: "Music"),
				pathToFile ("Wrong.wav", type: "Music"),
				pathToFile ("Success.wav", type: "Music"),
				pathToFile ("Fail.wav", type: "Music")
			},
			new List<float> () { 30, 30, 70, 70 },
			300, 0, 30, target_width, animation_width, target_weight,
			animation_weight, play_background_time, success_rate);
		// The name comes from the recorder's own fields, not from Start's locals; enum values 3, 0
		// and 1 would give "G3S0C1_" plus the numbered suffix. config_name is left holding the
		// last name written.
		config_name = $"G{(int)recorder.game_type}S{(int)recorder.scene_type}C{(int)recorder.customization}_{"RedHat1"}";
		recorder.save (config_name);

		// main2
		pose_left  = PoseLabel.RaiseTwoHands;
		pose_right = PoseLabel.Wave;
		recorder = new GameConfigRecorder (
			GameType.Choice, SceneType.Motionless, Customization.MemoryStrategy,
			pathToFile("RedHat/Game2.wav", type: "Music"), 70, 
			pathToFile ("RedHat/BG12.png"), null, true, false,
			new List<List<string>> () {
				new List<string> () { pathToFile("RedHat/Question0.png"), pathToFile("RedHat/Question1.png") },
				new List<string> () { pathToFile("RedHat/Question0.png"), pathToFile("RedHat/Question1.png") },
				new List<string> () { pathToFile("RedHat/Question0.png"), pathToFile("RedHat/Question1.png") },
			},
			new List<Options> () {
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
			}, 
			null, 0, 3, true,
			new List<string> () {
				pathToFile ("RedHat/Correct.png"),
				pathToFile ("RedHat/Wrong.png"),
				pathToFile ("RedHat/Success.png"),
				pathToFile ("RedHat/Fail.png")
			}, new List<string> () {
				pathToFile ("Correct.wav", type: "Music"),
				pathToFile ("Wrong.wav", type: "Music"),
				pathToFile ("Success.wav", type: "Music"),
				pathToFile ("Fail.wav", type: "Music")
			},
			new List<float> () { 30, 30, 70, 70 },
			300, 0, 30, target_width, animation_width, target_weight,
			animation_weight, play_background_time, success_rate);
		config_name = $"G{(int)recorder.game_type}S{(int)recorder.scene_type}C{(int)recorder.customization}_{"RedHat2"}";
		recorder.save (config_name);

		// Resets the six shared tuning values to the same values set at the top, so the four later
		// recorders get the same numbers as the first two.
		target_width     = 1f;
		animation_width  = 1f;
		target_weight    = 1f;
		animation_weight = 1f;
		play_background_time = 0.5f;
		success_rate = 1f;
		pose_left  = PoseLabel.Squat;
		pose_right = PoseLabel.Kick;

		// The third recorder moves to Customization.None, uses 40 in place of 70 after the music
		// path, and adds a third list with two answer images for each of the six rounds.
		recorder = new GameConfigRecorder (
			GameType.Choice, SceneType.Motionless, Customization.None,
			pathToFile("RedHat/Game3.wav", type: "Music"), 40, 
			pathToFile ("RedHat/BG34.png"), null, true, false,
			new List<List<string>> () {
				new List<string> () { pathToFile("Game34/Question3-1.png") },
				new List<string> () { pathToFile("Game34/Question3-2.png") },
				new List<string> () { pathToFile("Game34/Question3-3.png") },
				new List<string> () { pathToFile("Game34/Question3-4.png") },
				new List<string> () { pathToFile("Game34/Question3-5.png") },
				new List<string> () { pathToFile("Game34/Question3-6.png") },
			},
			new List<Options> () {
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
			}, 
			new List<List<string>> () {
				new List<string> () { pathToFile("Game34/1-2.png"), pathToFile("Game34/2-1.png") },
				new List<string> () { pathToFile("Game34/1-1.png"), pathToFile("Game34/1-2.png") },
				new List<string> () { pathToFile("Game34/1-2.png"), pathToFile("Game34/2-1.png") },
				new List<string> () { pathToFile("Game34/1-1.png"), pathToFile("Game34/1-2.png") },
				new List<string> () { pathToFile("Game34/1-1.png"), pathToFile("Game34/2-3.png") },
				new List<string> () { pathToFile("Game34/1-2.png"), pathToFile("Game34/1-1.png") },
			}, 0, 3, true,
			new List<string> () {
				pathToFile ("RedHat/Correct.png"),
				pathToFile ("RedHat/Wrong.png"),
				pathToFile ("RedHat/Success.png"),
				pathToFile ("RedHat/Fail.png")
			}, new List<string> () {
				pathToFile ("Correct.wav", type: "Music"),
				pathToFile ("Wrong.wav", type: "Music"),
				pathToFile ("Success.wav", type: "Music"),
				pathToFile ("Fail.wav", type: "Music")
			},
			new List<float> () { 30, 30, 70, 70 },
			300, 100, 0, target_width, animation_width, target_weight,
			animation_weight, play_background_time, success_rate);
		// Numbered suffixes 1 to 6 keep the six saves apart, because the first two share one enum
		// prefix and the last four share another.
		config_name = $"G{(int)recorder.game_type}S{(int)recorder.scene_type}C{(int)recorder.customization}_{"RedHat3"}";
		recorder.save (config_name);

		// main2
		pose_left  = PoseLabel.Run;
		// Fourth recorder: same shape as the third, with the Run/CrossJump pair and its own music,
		// question set and answer images.
		pose_right = PoseLabel.CrossJump;
		recorder = new GameConfigRecorder (
			GameType.Choice, SceneType.Motionless, Customization.None,
			pathToFile("RedHat/Game4.wav", type: "Music"), 40, 
			pathToFile ("RedHat/BG34.png"), null, true, false,
			new List<List<string>> () {
				new List<string> () { pathToFile("Game34/Question4-1.png") },
				new List<string> () { pathToFile("Game34/Question4-2.png") },
				new List<string> () { pathToFile("Game34/Question4-3.png") },
				new List<string> () { pathToFile("Game34/Question4-4.png") },
				new List<string> () { pathToFile("Game34/Question4-5.png") },
				new List<string> () { pathToFile("Game34/Question4-6.png") },
			},
			new List<Options> () {
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
			}, 
			new List<List<string>> () {
				new List<string> () { pathToFile("Game34/4-1.png"), pathToFile("Game34/4-2.png") },
				new List<string> () { pathToFile("Game34/4-2.png"), pathToFile("Game34/4-3.png") },
				new List<string> () { pathToFile("Game34/3-5.png"), pathToFile("Game34/4-4.png") },
				new List<string> () { pathToFile("Game34/3-3.png"), pathToFile("Game34/3-2.png") },
				new List<string> () { pathToFile("Game34/3-2.png"), pathToFile("Game34/4-4.png") },
				new List<string> () { pathToFile("Game34/2-4.png"), pathToFile("Game34/3-4.png") },
			}, 0, 3, true,
			new List<string> () {
				pathToFile ("RedHat/Correct.png"),
				pathToFile ("RedHat/Wrong.png"),
				pathToFile ("RedHat/Success.png"),
				pathToFile ("RedHat/Fail.png")
			}, new List<string> () {
				pathToFile ("Correct.wav", type: "Music"),
				pathToFile ("Wrong.wav", type: "Music"),
				pathToFile ("Success.wav", type: "Music"),
				pathToFile ("Fail.wav", type: "Music")
			},
			new List<float> () { 30, 30, 70, 70 },
			300, 100, 0, target_width, animation_width, target_weight,
			animation_weight, play_background_time, success_rate);
		config_name = $"G{(int)recorder.game_type}S{(int)recorder.scene_type}C{(int)recorder.customization}_{"RedHat4"}";
		recorder.save (config_name);

		// main3
		pose_left  = PoseLabel.Strike;
		// Fifth recorder: same layout with the Strike/Jump pair, the other background, and the
		// same question and answer images as the tag 3000 routine.
		pose_right = PoseLabel.Jump;
		recorder = new GameConfigRecorder (
			GameType.Choice, SceneType.Motionless, Customization.None,
			pathToFile("RedHat/Game5.wav", type: "Music"), 40, 
			pathToFile ("RedHat/BG56.png"), null, true, false,
			new List<List<string>> () {
				new List<string> () { pathToFile("Game56/Question5-1.png") },
				new List<string> () { pathToFile("Game56/Question5-2.png") },
				new List<string> () { pathToFile("Game56/Question5-3.png") },
				new List<string> () { pathToFile("Game56/Question5-4.png") },
				new List<string> () { pathToFile("Game56/Question5-5.png") },
				new List<string> () { pathToFile("Game56/Question5-6.png") },
			},
			new List<Options> () {
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
			}, 
			new List<List<string>> () {
				new List<string> () { pathToFile("Game56/1_4.png"), pathToFile("Game56/3_4.png") },
				new List<string> () { pathToFile("Game56/2_2.png"), pathToFile("Game56/2_1.png") },
				new List<string> () { pathToFile("Game56/2_6.png"), pathToFile("Game56/3_6.png") },
				new List<string> () { pathToFile("Game56/1_3.png"), pathToFile("Game56/4_3.png") },
				new List<string> () { pathToFile("Game56/1_4.png"), pathToFile("Game56/1_3.png") },
				new List<string> () { pathToFile("Game56/3_1.png"), pathToFile("Game56/1_1.png") },
			}, 0, 3, true,
			new List<string> () {
				pathToFile ("RedHat/Correct.png"),
				pathToFile ("RedHat/Wrong.png"),
				pathToFile ("RedHat/Success.png"),
				pathToFile ("RedHat/Fail.png")
			}, new List<string> () {
				pathToFile ("Correct.wav", type: "Music"),
				pathToFile ("Wrong.wav", type: "Music"),
				pathToFile ("Success.wav", type: "Music"),
				pathToFile ("Fail.wav", type: "Music")
			},
			new List<float> () { 30, 30, 70, 70 },
			300, 100, 0, target_width, animation_width, target_weight,
			animation_weight, play_background_time, success_rate);
		config_name = $"G{(int)recorder.game_type}S{(int)recorder.scene_type}C{(int)recorder.customization}_{"RedHat5"}";
		recorder.save (config_name);
		// main4
		pose_left  = PoseLabel.Dribble;
		// Sixth recorder: Dribble/VerticalWave pair with its own question and answer images; after
		// this save config_name holds the sixth name.
		pose_right = PoseLabel.VerticalWave;
		recorder = new GameConfigRecorder (
			GameType.Choice, SceneType.Motionless, Customization.None,
			pathToFile("RedHat/Game6.wav", type: "Music"), 40, 
			pathToFile ("RedHat/BG56.png"), null, true, false,
			new List<List<string>> () {
				new List<string> () { pathToFile("Game56/Question6-1.png") },
				new List<string> () { pathToFile("Game56/Question6-2.png") },
				new List<string> () { pathToFile("Game56/Question6-3.png") },
				new List<string> () { pathToFile("Game56/Question6-4.png") },
				new List<string> () { pathToFile("Game56/Question6-5.png") },
				new List<string> () { pathToFile("Game56/Question6-6.png") },
			},
			new List<Options> () {
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
			}, 
			new List<List<string>> () {
				new List<string> () { pathToFile("Game56/2_4.png"), pathToFile("Game56/3_4.png") },
				new List<string> () { pathToFile("Game56/3_1.png"), pathToFile("Game56/1_1.png") },
				new List<string> () { pathToFile("Game56/1_2.png"), pathToFile("Game56/3_2.png") },
				new List<string> () { pathToFile("Game56/2_2.png"), pathToFile("Game56/2_3.png") },
				new List<string> () { pathToFile("Game56/1_1.png"), pathToFile("Game56/4_1.png") },
				new List<string> () { pathToFile("Game56/1_2.png"), pathToFile("Game56/1_3.png") },
			}, 0, 3, true,
			new List<string> () {
				pathToFile ("RedHat/Correct.png"),
				pathToFile ("RedHat/Wrong.png"),
				pathToFile ("RedHat/Success.png"),
				pathToFile ("RedHat/Fail.png")
			}, new List<string> () {
				pathToFile ("Correct.wav", type: "Music"),
				pathToFile ("Wrong.wav", type: "Music"),
				pathToFile ("Success.wav", type: "Music"),
				pathToFile ("Fail.wav", type: "Music")
			},
			new List<float> () { 30, 30, 70, 70 },
			300, 100, 0, target_width, animation_width, target_weight,
			animation_weight, play_background_time, success_rate);
		config_name = $"G{(int)recorder.game_type}S{(int)recorder.scene_type}C{(int)recorder.customization}_{"RedHat6"}";
		recorder.save (config_name);
	}


	/// <summary>
	/// Builds one story of eleven Anime entries and saves it. Each entry's config_name is a video
	/// path relative to the story folder, built with Path.Combine, so the separator follows the
	/// platform.
	/// </summary>
	void createRedHatStory () {
		StoryConfig story = new StoryConfig ();
		// Entries are added one by one in the order written here; reordering these calls changes
		// the order the saved list holds them in.
		story.addGame (new GameStruct () {
			game_type = GameType.Anime,
			customization = Customization.None,
			config_name = System.IO.Path.Combine ("RedHat", "RedHatStory1.mp4"),
			game_name = "RedHatStroy1",
		});
		story.addGame (new GameStruct () {
			game_type = GameType.Anime,
			customization = Customization.None,
			config_name = System.IO.Path.Combine ("RedHat", "RedHatStory2.mp4"),
			game_name = "RedHatStroy2",
		});
		story.addGame (new GameStruct () {
			game_type = GameType.Anime,
			customization = Customization.None,
			config_name = System.IO.Path.Combine ("RedHat", "RedHat1Description.mp4"),
			game_name = "RedHat1Description",
		});
		story.addGame (new GameStruct () {
			game_type = GameType.Anime,
			customization = Customization.None,
			config_name = System.IO.Path.Combine ("RedHat", "RedHat2Description.mp4"),
			game_name = "RedHat2Description",
		});
		story.addGame (new GameStruct () {
			game_type = GameType.Anime,
			customization = Customization.None,
			config_name = System.IO.Path.Combine ("RedHat", "RedHatStory3.mp4"),
			game_name = "RedHatStroy3",
		});
		story.addGame (new GameStruct () {
			game_type = GameType.Anime,
			customization = Customization.None,
			config_name = System.IO.Path.Combine ("RedHat", "RedHat3Description.mp4"),
			game_name = "RedHat3Description",
		});
		story.addGame (new GameStruct () {
			game_type = GameType.Anime,
			customization = Customization.None,
			config_name = System.IO.Path.Combine ("RedHat", "RedHat4Description.mp4"),
			game_name = "RedHat4Description",
		});
		story.addGame (new GameStruct () {
			game_type = GameType.Anime,
			customization = Customization.None,
			config_name = System.IO.Path.Combine ("RedHat", "RedHatStory4.mp4"),
			game_name = "RedHatStory4",
		});
		story.addGame (new GameStruct () {
			game_type = GameType.Anime,
			customization = Customization.None,
			config_name = System.IO.Path.Combine ("RedHat", "RedHat5Description.mp4"),
			game_name = "RedHat5Description",
		});
		story.addGame (new GameStruct () {
			game_type = GameType.Anime,
			customization = Customization.None,
			config_name = System.IO.Path.Combine ("RedHat", "RedHat6Description.mp4"),
			game_name = "RedHat6Description",
		});
		story.addGame (new GameStruct () {
			game_type = GameType.Anime,
			customization = Customization.None,
			config_name = System.IO.Path.Combine ("RedHat", "RedHatStory5.mp4"),
			game_name = "RedHatStory5",
		});
		// The story is saved under the name that createProject's stage points at, so testConfig
		// can find it through the project file.
		story.save ("RedHat");
	}

	/// <summary>
	/// Writes a project file with one stage whose config_name matches the story name saved by the
	/// tag 2 routine; the two names must stay equal for testConfig to resolve the story.
	/// </summary>
	void createProject () {
		ProjectConfig project = new ProjectConfig ();
		project.addStage (new StoryStruct () {
			story_name = "RedHat",
			config_name = "RedHat",
			image_path = "",
		});
		project.save ();
	}

	/// <summary>
	/// Reads the project file, takes its first story and loads that story's list, logging type,
	/// config name and game name for each entry. It relies on the tag 3 and tag 2 routines having
	/// saved both files.
	/// </summary>
	void testConfig () {
		ProjectConfig project = ProjectConfig.load ();
		// Index 0 needs at least one story in the loaded project; an empty project would fail here
		// before any logging.
		StoryStruct story = project.getStories ()[0];
		StoryConfig stages = StoryConfig.load (story.config_name);
		foreach (GameStruct stage in stages.getGames ()) {
			Utils.log (
				$"game_level: {stage.game_type}, config_name: {stage.config_name}, game_name: {stage.game_name}");
		}
	}

	/// <summary>
	/// Saves each recorder as its own config, gathers them into one story saved under story_name,
	/// and then writes a new project whose single stage is that story.
	/// </summary>
	void createAllConfig (string story_name, params GameConfigRecorder[] recorders) {
		StoryConfig story = new StoryConfig ();
		for (int i = 0; i < recorders.Length; i++) {
			GameType game_type = recorders [i].game_type;
			SceneType scene_type = recorders [i].scene_type;
			Customization customization = recorders [i].customization;
			// Numbering starts at 1 while i starts at 0; with story "Tale" and a first recorder
			// whose enum values are 1, 2 and 0, this gives "G1S2C0_Tale_1".
			string subtitle = $"G{(int)game_type}S{(int)scene_type}C{(int)customization}_{story_name}_{i+1}";
			string filename = subtitle + ".txt";
			// 保存单个小游戏配置
			recorders [i].save (filename);
			// 添加小游戏
			story.addGame (new GameStruct () {
				game_type = game_type,
				customization = customization,
				config_name = subtitle,
				game_name = subtitle,
			});
		}
		// 保存游戏列表
		story.save (story_name);

		// A fresh ProjectConfig holds only this one story; unlike createProject, the stage sets no
		// story_name.
		ProjectConfig project = new ProjectConfig ();
		project.addStage (new StoryStruct () { config_name = story_name, image_path = "" });
		project.save ();
	}

	/// <summary>
	/// Returns an unsaved Single, XAxis recorder with four rounds. Its paths are relative, not run
	/// through pathToFile, so whatever saves or loads it resolves them against its own base folder.
	/// </summary>
	GameConfigRecorder createKudouShinichi1Recorder () {
		return new GameConfigRecorder (
			GameType.Single, SceneType.XAxis, Customization.None,
			"RedHat/Game1.wav", 70, 
			"RedHat/BG12.png", null, true, false,
			new List<List<string>> () {
				new List<string> () { "KudouShinichi/cloth1.png" },
				new List<string> () { "KudouShinichi/cloth2.png" },
				new List<string> () { "KudouShinichi/pant1.png" },
				new List<string> () { "KudouShinichi/pant2.png" },
			},
			new List<Options> () {
				new Options () { left=PoseLabel.RaiseTwoHands, right=PoseLabel.None },
				new Options () { left=PoseLabel.RaiseTwoHands, right=PoseLabel.None },
				new Options () { left=PoseLabel.Squat, right=PoseLabel.None },
				new Options () { left=PoseLabel.Jump, right=PoseLabel.None },
			}, 
			null, 1, 1, true,
			new List<string> () {
				"RedHat/Correct.png",
				"RedHat/Wrong.png",
				"RedHat/Success.png",
				"RedHat/Fail.png"
			}, new List<string> () {
				"Correct.wav",
				"Wrong.wav",
				"Success.wav",
				"Fail.wav"
			},
			new List<float> () { 30, 30, 70, 70 },
			300, 100, 5, 1, 0,
			0.8f, 0.8f, 0.5f);
	}

	/// <summary>
	/// Eight rounds: four RaiseTwoHands then four Kick, each with None on the right. The argument
	/// list ends with three more values than the four-round factory above.
	/// </summary>
	GameConfigRecorder createKudouShinichi2Recorder () {
		return new GameConfigRecorder (
			GameType.Single, SceneType.XAxis, Customization.None,
			"RedHat/Game3.wav", 70, 
			"RedHat/BG34.png", null, true, false,
			new List<List<string>> () {
				new List<string> () { "KudouShinichi/cloth1.png" },
				new List<string> () { "KudouShinichi/cloth2.png" },
				new List<string> () { "KudouShinichi/cloth3.png" },
				new List<string> () { "KudouShinichi/cloth4.png" },
				new List<string> () { "KudouShinichi/pant1.png" },
				new List<string> () { "KudouShinichi/pant2.png" },
				new List<string> () { "KudouShinichi/pant3.png" },
				new List<string> () { "KudouShinichi/pant4.png" }
			},
			new List<Options> () {
				new Options () { left=PoseLabel.RaiseTwoHands, right=PoseLabel.None },
				new Options () { left=PoseLabel.RaiseTwoHands, right=PoseLabel.None },
				new Options () { left=PoseLabel.RaiseTwoHands, right=PoseLabel.None },
				new Options () { left=PoseLabel.RaiseTwoHands, right=PoseLabel.None },
				new Options () { left=PoseLabel.Kick, right=PoseLabel.None },
				new Options () { left=PoseLabel.Kick, right=PoseLabel.None },
				new Options () { left=PoseLabel.Kick, right=PoseLabel.None },
				new Options () { left=PoseLabel.Kick, right=PoseLabel.None }
			}, 
			null, 1, 2, true,
			new List<string> () {
				"RedHat/Correct.png",
				"RedHat/Wrong.png",
				"RedHat/Success.png",
				"RedHat/Fail.png"
			}, new List<string> () {
				"Correct.wav",
				"Wrong.wav",
				"Success.wav",
				"Fail.wav"
			},
			new List<float> () { 30, 30, 70, 70 },
			300, 100, 5, 1, 0,
			0.8f, 0.8f, 1, 1, 3f);
	}

	/// <summary>
	/// Four rounds pairing two Wave rounds with two Jump rounds, with the flag after the Options
	/// list set to false, and ending with the same longer run of trailing values as the previous
	/// factory.
	/// </summary>
	GameConfigRecorder createKudouShinichi3Recorder () {
		return new GameConfigRecorder (
			GameType.Single, SceneType.XAxis, Customization.None,
			"RedHat/Game5.wav", 70, 
			"RedHat/BG56.png", null, true, false,
			new List<List<string>> () {
				new List<string> () { "KudouShinichi/cloth1.png" },
				new List<string> () { "KudouShinichi/cloth2.png" },
				new List<string> () { "KudouShinichi/pant1.png" },
				new List<string> () { "KudouShinichi/pant2.png" },
			},
			new List<Options> () {
				new Options () { left=PoseLabel.Wave, right=PoseLabel.None },
				new Options () { left=PoseLabel.Wave, right=PoseLabel.None },
				new Options () { left=PoseLabel.Jump, right=PoseLabel.None },
				new Options () { left=PoseLabel.Jump, right=PoseLabel.None },
			}, 
			null, 1, 3, false,
			new List<string> () {
				"RedHat/Correct.png",
				"RedHat/Wrong.png",
				"RedHat/Success.png",
				"RedHat/Fail.png"
			}, new List<string> () {
				"Correct.wav",
				"Wrong.wav",
				"Success.wav",
				"Fail.wav"
			},
			new List<float> () { 30, 30, 70, 70 },
			300, 100, 5, 1, 0,
			0.8f, 0.8f, 2, 1, 3f);
	}

	/// <summary>
	/// Same round layout as the first factory, but with SceneType.YAxis; the enum values are kept
	/// in locals only to feed the constructor.
	/// </summary>
	GameConfigRecorder createMermaid1Recorder () {
		GameType game_type = GameType.Single;
		SceneType scene_type = SceneType.YAxis;
		Customization customization = Customization.None;
		return new GameConfigRecorder (
			game_type, scene_type, customization,
			"RedHat/Game1.wav", 70, 
			"RedHat/BG12.png", null, true, false,
			new List<List<string>> () {
				new List<string> () { "KudouShinichi/cloth1.png" },
				new List<string> () { "KudouShinichi/cloth2.png" },
				new List<string> () { "KudouShinichi/pant1.png" },
				new List<string> () { "KudouShinichi/pant2.png" },
			},
			new List<Options> () {
				new Options () { left=PoseLabel.RaiseTwoHands, right=PoseLabel.None },
				new Options () { left=PoseLabel.RaiseTwoHands, right=PoseLabel.None },
				new Options () { left=PoseLabel.Squat, right=PoseLabel.None },
				new Options () { left=PoseLabel.Squat, right=PoseLabel.None },
			}, 
			null, 1, 3, true,
			new List<string> () {
				"RedHat/Correct.png",
				"RedHat/Wrong.png",
				"RedHat/Success.png",
				"RedHat/Fail.png"
			}, new List<string> () {
				"Correct.wav",
				"Wrong.wav",
				"Success.wav",
				"Fail.wav"
			},
			new List<float> () { 30, 30, 70, 70 },
			300, 100, 5, 1, 0,
			0.8f, 0.8f, 0.5f);
	}

	/// <summary>
	/// YAxis variant with the third and fourth image pairs and Kick in place of Squat for the last
	/// two rounds.
	/// </summary>
	GameConfigRecorder createMermaid2Recorder () {
		GameType game_type = GameType.Single;
		SceneType scene_type = SceneType.YAxis;
		Customization customization = Customization.None;
		return new GameConfigRecorder (
			game_type, scene_type, customization,
			"RedHat/Game2.wav", 70, 
			"RedHat/BG34.png", null, true, false,
			new List<List<string>> () {
				new List<string> () { "KudouShinichi/cloth3.png" },
				new List<string> () { "KudouShinichi/cloth4.png" },
				new List<string> () { "KudouShinichi/pant3.png" },
				new List<string> () { "KudouShinichi/pant4.png" },
			},
			new List<Options> () {
				new Options () { left=PoseLabel.RaiseTwoHands, right=PoseLabel.None },
				new Options () { left=PoseLabel.RaiseTwoHands, right=PoseLabel.None },
				new Options () { left=PoseLabel.Kick, right=PoseLabel.None },
				new Options () { left=PoseLabel.Kick, right=PoseLabel.None },
			}, 
			null, 1, 2, true,
			new List<string> () {
				"RedHat/Correct.png",
				"RedHat/Wrong.png",
				"RedHat/Success.png",
				"RedHat/Fail.png"
			}, new List<string> () {
				"Correct.wav",
				"Wrong.wav",
				"Success.wav",
				"Fail.wav"
			},
			new List<float> () { 30, 30, 70, 70 },
			300, 100, 5, 1, 0,
			0.8f, 0.8f, 0.25f);
	}

	/// <summary>
	/// YAxis variant with all eight images: four Wave rounds then four Hop rounds, with the flag
	/// after Options false.
	/// </summary>
	GameConfigRecorder createMermaid3Recorder () {
		GameType game_type = GameType.Single;
		SceneType scene_type = SceneType.YAxis;
		Customization customization = Customization.None;
		return new GameConfigRecorder (
			game_type, scene_type, customization,
			"RedHat/Game2.wav", 70, 
			"RedHat/BG34.png", null, true, false,
			new List<List<string>> () {
				new List<string> () { "KudouShinichi/cloth1.png" },
				new List<string> () { "KudouShinichi/cloth2.png" },
				new List<string> () { "KudouShinichi/cloth3.png" },
				new List<string> () { "KudouShinichi/cloth4.png" },
				new List<string> () { "KudouShinichi/pant1.png" },
				new List<string> () { "KudouShinichi/pant2.png" },
				new List<string> () { "KudouShinichi/pant3.png" },
				new List<string> () { "KudouShinichi/pant4.png" }
			},
			new List<Options> () {
				new Options () { left=PoseLabel.Wave, right=PoseLabel.None },
				new Options () { left=PoseLabel.Wave, right=PoseLabel.None },
				new Options () { left=PoseLabel.Wave, right=PoseLabel.None },
				new Options () { left=PoseLabel.Wave, right=PoseLabel.None },
				new Options () { left=PoseLabel.Hop, right=PoseLabel.None },
				new Options () { left=PoseLabel.Hop, right=PoseLabel.None },
				new Options () { left=PoseLabel.Hop, right=PoseLabel.None },
				new Options () { left=PoseLabel.Hop, right=PoseLabel.None },
			}, 
			null, 1, 1, false,
			new List<string> () {
				"RedHat/Correct.png",
				"RedHat/Wrong.png",
				"RedHat/Success.png",
				"RedHat/Fail.png"
			}, new List<string> () {
				"Correct.wav",
				"Wrong.wav",
				"Success.wav",
				"Fail.wav"
			},
			new List<float> () { 30, 30, 70, 70 },
			300, 100, 5, 1, 0,
			0.8f, 0.8f, 0.25f);
	}

	/// <summary>
	/// ZAxis recorder whose fourth and fifth arguments are false, false, with four rounds that
	/// alternate RaiseTwoHands and Hop over two alternating images. The tuning values come from
	/// named locals so each one is labeled.
	/// </summary>
	GameConfigRecorder createThumbelina1Recorder () {
		float target_width     = 1f;
		float animation_width  = 1f;
		float target_weight    = 1f;
		float animation_weight = 1f;
		float play_background_time = 0.5f;
		float success_rate = 1f;

		return new GameConfigRecorder (
			GameType.Single, SceneType.ZAxis, Customization.None,
			"RedHat/Game1.wav", 70, "RedHat/BG12.png", null, false, false,
			new List<List<string>> () {
				new List<string> () { 
					"Game56/1_1.png",
				},
				new List<string> () { 
					"Game56/2_1.png",
				},
				new List<string> () { 
					"Game56/1_1.png",
				},
				new List<string> () { 
					"Game56/2_1.png",
				},
			},
			new List<Options> () {
				new Options () { left=PoseLabel.RaiseTwoHands, right=PoseLabel.None },
				new Options () { left=PoseLabel.Hop, right=PoseLabel.None },
				new Options () { left=PoseLabel.RaiseTwoHands, right=PoseLabel.None },
				new Options () { left=PoseLabel.Hop, right=PoseLabel.None },
			}, null, 3, 1, true,
			new List<string> () {
				"RedHat/Correct.png",
				"RedHat/Wrong.png",
				"RedHat/Success.png",
				"RedHat/Fail.png"
			}, new List<string> () {
				"Correct.wav",
				"Wrong.wav",
				"Success.wav",
				"Fail.wav"
			},
			new List<float> () { 30, 30, 70, 70 },
			300, 150, 5, target_width, animation_width, target_weight,
			animation_weight, play_background_time, success_rate);
	}

	/// <summary>
	/// ZAxis recorder with the same tuning locals as the factory above; the rounds pair two
	/// RaiseTwoHands entries with two Hop entries, and the values after Options are 2, 3 and false.
	/// </summary>
	GameConfigRecorder createSingleZNoStoneRecorder () {
		float target_width     = 1f;
		float animation_width  = 1f;
		float target_weight    = 1f;
		float animation_weight = 1f;
		float play_background_time = 0.5f;
		float success_rate = 1f;

		return new GameConfigRecorder (
			GameType.Single, SceneType.ZAxis, Customization.None,
			"RedHat/Game1.wav", 70, "RedHat/BG12.png", null, false, false,
			new List<List<string>> () {
				new List<string> () { 
					"KudouShinichi/cloth1.png",
				},
				new List<string> () { 
					"KudouShinichi/cloth2.png",
				},
				new List<string> () { 
					"KudouShinichi/pant1.png",
				},
				new List<string> () { 
					"KudouShinichi/pant2.png",
				},
			},
			new List<Options> () {
				new Options () { left=PoseLabel.RaiseTwoHands, right=PoseLabel.None },
				new Options () { left=PoseLabel.RaiseTwoHands, right=PoseLabel.None },
				new Options () { left=PoseLabel.Hop, right=PoseLabel.None },
				new Options () { left=PoseLabel.Hop, right=PoseLabel.None },
			}, 
			null, 2, 3, false,
			new List<string> () {
				"RedHat/Correct.png",
				"RedHat/Wrong.png",
				"RedHat/Success.png",
				"RedHat/Fail.png"
			}, new List<string> () {
				"Correct.wav",
				"Wrong.wav",
				"Success.wav",
				"Fail.wav"
			},
			new List<float> () { 30, 30, 70, 70 },
			300, 150, 5, target_width, animation_width, target_weight,
			animation_weight, play_background_time, success_rate);
	}

	/// <summary>
	/// The only factory that passes a list of lists in the slot others leave null, followed by
	/// false, true. Its three inner lists hold 12, 18 and 6 entries that alternate an empty string
	/// with one image path.
	/// </summary>
	GameConfigRecorder createChoiceZ() {
		float target_width     = 2.25f;
		float animation_width  = 1f;
		float target_weight    = 1f;
		float animation_weight = 1f;
		float play_background_time = 0.5f;
		float success_rate = 1f;
		PoseLabel pose_left;
		PoseLabel pose_right;

		pose_left  = PoseLabel.RaiseTwoHands;
		pose_right = PoseLabel.Run;

		return new GameConfigRecorder (
			GameType.Choice, SceneType.ZAxis, Customization.None,
			"RedHat/Game1.wav", 70, 
			"RedHat/BG12.png", new List<List<string>> () {
				new List<string> () { 
					"",
					"Game56/1_4.png",
					"",
					"Game56/1_4.png",
					"",
					"Game56/1_4.png",
					"",
					"Game56/1_4.png",
					"",
					"Game56/1_4.png",
					"",
					"Game56/1_4.png",
				},
				new List<string> () { 
					"",
					"Game56/1_4.png",
					"",
					"Game56/1_4.png",
					"",
					"Game56/1_4.png",
					"",
					"Game56/1_4.png",
					"",
					"Game56/1_4.png",
					"",
					"Game56/1_4.png",
					"",
					"Game56/1_4.png",
					"",
					"Game56/1_4.png",
					"",
					"Game56/1_4.png",
				},
				new List<string> () { 
					"",
					"Game56/1_4.png",
					"",
					"Game56/1_4.png",
					"",
					"Game56/1_4.png"
				},
			}, false, true,
			new List<List<string>> () {
				new List<string> () {
					"Game56/Question5-1.png",
					"Game56/Question5-2.png",
				},
				new List<string> () {
					"Game56/Question5-3.png",
					"Game56/Question5-4.png",
					"Game56/Question5-5.png",
				},
				new List<string> () {
					"Game56/Question5-1.png",
				},
			},
			new List<Options> () {
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
			}, new List<List<string>> () {
				new List<string> () { 
					"Game56/1_4.png",
					"Game56/3_4.png",
					"Game56/2_6.png",
					"Game56/3_6.png",
				},
				new List<string> () {
					"Game56/2_2.png",
					"Game56/2_1.png",
					"Game56/2_6.png",
					"Game56/3_6.png",
					"Game56/1_3.png",
					"Game56/4_3.png",
				},
				new List<string> () {
					"Game56/1_4.png",
					"Game56/3_4.png",
				},
			}, 3, 3, false,
			new List<string> () {
				"RedHat/Correct.png",
				"RedHat/Wrong.png",
				"RedHat/Success.png",
				"RedHat/Fail.png"
			}, new List<string> () {
				"Correct.wav",
				"Wrong.wav",
				"Success.wav",
				"Fail.wav"
			},
			new List<float> () { 30, 30, 70, 70 },
			300, 30, 10, target_width, animation_width, target_weight,
			animation_weight, play_background_time, success_rate);
	}

	/// <summary>
	/// Motionless version of the multi-question layout: two rounds with 2 and 3 question images,
	/// and answer lists of 4 and 6, two per question, all with the RaiseTwoHands/Run pair.
	/// </summary>
	GameConfigRecorder createChoiceMotionless () {
		float target_width     = 1f;
		float animation_width  = 1f;
		float target_weight    = 1f;
		float animation_weight = 1f;
		float play_background_time = 0.5f;
		float success_rate = 1f;
		PoseLabel pose_left;
		PoseLabel pose_right;

		pose_left  = PoseLabel.RaiseTwoHands;
		pose_right = PoseLabel.Run;

		return new GameConfigRecorder (
			GameType.Choice, SceneType.Motionless, Customization.None,
			"RedHat/Game1.wav", 70, 
			"RedHat/BG12.png", null, true, false,
			new List<List<string>> () {
				new List<string> () {
					"Game56/Question5-1.png",
					"Game56/Question5-2.png",
				},
				new List<string> () {
					"Game56/Question5-3.png",
					"Game56/Question5-4.png",
					"Game56/Question5-5.png",
				}
			},
			new List<Options> () {
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
			}, new List<List<string>> () {
				new List<string> () { 
					"Game56/1_4.png",
					"Game56/3_4.png",
					"Game56/2_6.png",
					"Game56/3_6.png",
				},
				new List<string> () {
					"Game56/2_2.png",
					"Game56/2_1.png",
					"Game56/2_6.png",
					"Game56/3_6.png",
					"Game56/1_3.png",
					"Game56/4_3.png",
				}
			}, 0, 3, false,
			new List<string> () {
				"RedHat/Correct.png",
				"RedHat/Wrong.png",
				"RedHat/Success.png",
				"RedHat/Fail.png"
			}, new List<string> () {
				"Correct.wav",
				"Wrong.wav",
				"Success.wav",
				"Fail.wav"
			},
			new List<float> () { 30, 30, 70, 70 },
			300, 100, 8, target_width, animation_width, target_weight,
			animation_weight, play_background_time, success_rate);
	}

	/// <summary>
	/// Four Single, Motionless rounds with one question image each. Every Options entry is
	/// RaiseTwoHands with None on the right, and the answer-image argument is null.
	/// </summary>
	GameConfigRecorder createSingleMotionless () {
		// target_width is 2 here, while the tag 1 routine and most factories use 1 and
		// createChoiceZ uses 2.25; the other five tuning values match theirs.
		float target_width     = 2f;
		float animation_width  = 1f;
		float target_weight    = 1f;
		float animation_weight = 1f;
		float play_background_time = 0.5f;
		float success_rate = 1f;
		PoseLabel pose_left;
		PoseLabel pose_right;

		pose_left  = PoseLabel.RaiseTwoHands;
		pose_right = PoseLabel.None;

		return new GameConfigRecorder (
			GameType.Single, SceneType.Motionless, Customization.None,
			"RedHat/Game1.wav", 70, 
			"RedHat/BG12.png", null, true, false,
			new List<List<string>> () {
				new List<string> () { 
					"Game56/Question5-1.png",
				},
				new List<string> () {
					"Game56/Question5-3.png",
				},
				new List<string> () { 
					"Game56/Question5-4.png",
				},
				new List<string> () {
					"Game56/Question5-5.png",
				}
			},
			new List<Options> () {
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right },
				new Options () { left=pose_left, right=pose_right }
			}, null, 0, 2, false,
			new List<string> () {
				"RedHat/Correct.png",
				"RedHat/Wrong.png",
				"RedHat/Success.png",
				"RedHat/Fail.png"
			}, new List<string> () {
				"Correct.wav",
				"Wrong.wav",
				"Success.wav",
				"Fail.wav"
			},
			new List<float> () { 30, 30, 70, 70 },
			300, 30, 10, target_width, animation_width, target_weight,
			animation_weight, play_background_time, success_rate);
	}
}
