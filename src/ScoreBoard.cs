/*
 * Fills a results panel with a title, star icons and a grid of label/count rows. initScoreBoard
 * runs on each press of the ok button, just before onCloseScoreBoard fires. It collects the grid
 * parent's children as cells, hides them, resets the cell counter and hides three stars. setCount
 * needs initGrid to have run first, because it uses the grid component, width and cell list that
 * initGrid fills. Each setCount call fills the next cell and widens the grid's column count
 * roughly with the square root of the rows already placed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ScoreBoard : MonoBehaviour
{
    public GameObject[] stars;
	public Text title;
	public Button ok;

	public RectTransform rect_transform_parent;

	[SerializeField]
	private List<GameObject> label_count_sets = new List<GameObject>();
	private GridLayoutGroup grid_layout_group;
	private float parent_width;
	private int max_column_count = 3;
	private int column_count = 1;
	private float new_cell_width;

	private int cell_count;

	[HideInInspector]
	public static UnityEvent onCloseScoreBoard = new UnityEvent();

	void Start () {
		ok.onClick.AddListener(
			delegate {
				initScoreBoard();
				onCloseScoreBoard.Invoke();
			}
		);
	}

	/// <summary>
	/// Turns on one star per whole unit of score, counting from the first; stars already on stay on
	/// until initScoreBoard hides them.
	/// </summary>
	public void setStars(string anchor, float score){
		title.text = anchor;
		for (int i = 0; i < score; ++i) {
			stars[i].SetActive(true);
		}
	}

	/// <summary>
	/// PoseLabel.None leaves both texts empty but still takes up and shows a cell, so the row order
	/// matches the call order.
	/// </summary>
	public void setCount(string anchor, PoseLabel label, int count){
		string label_text = "";
		string count_text = "";
		if(label != PoseLabel.None){
			label_text = Utils.getDescription_<PoseLabel>(label);
			count_text = string.Format("{0,2}", count);
		}

        Text label_text_box = label_count_sets[cell_count].transform.Find("Label").GetComponent<Text>();
        Text count_text_box = label_count_sets[cell_count].transform.Find("Count").GetComponent<Text>();

        label_text_box.text = label_text;
        count_text_box.text = count_text;

		// The column count comes from the zero-based index of the cell being filled, so the first
		// call gives 1 column and the fifth call (index 4) gives 2.
		column_count = calculateColumnCount(cell_count);
		Utils.log(string.Format("Cell Count: {0}, Column Count: {1}, Cell Width: {2}", cell_count, column_count, new_cell_width));
		new_cell_width = parent_width / column_count;

        Vector2 v2 = grid_layout_group.cellSize;
        v2.x = new_cell_width;
        grid_layout_group.constraintCount = column_count;
        grid_layout_group.cellSize = v2;
        label_count_sets[cell_count].SetActive(true);

		++cell_count;
	}

	public void initScoreBoard(){
		initGrid();
		for(int i = 0; i < 3; ++i){
			stars[i].SetActive(false);
		}
	}

	private void initGrid(){
		grid_layout_group = rect_transform_parent.GetComponent<GridLayoutGroup>();
		parent_width = rect_transform_parent.rect.width;
		label_count_sets = new List<GameObject>();
		for (int i = 0; i < rect_transform_parent.childCount; i++) {
			label_count_sets.Add(rect_transform_parent.GetChild(i).gameObject);
		}
		cell_count = 0;
		for (int i = 0; i < label_count_sets.Count; i++) {
			label_count_sets[i].SetActive(false); 
		}
	}

	#region Calculate constraint column count
	/// <summary>
	/// Rounds the square root up, clamped to at least 1 and fixed at max_column_count from 10 on: 0
	/// gives 1, 4 gives 2, 5 (root 2.236) gives 3.
	/// </summary>
	private int calculateColumnCount(int cell_count){
		int count;
		if (cell_count < 10) {
			float sqrt_c = Mathf.Pow(cell_count, 0.5f);
			count = isInteger(sqrt_c) ? (int) sqrt_c : ((int) sqrt_c) + 1;
		} else {
			count = max_column_count; //3;
		}
		if (count < 1) {
			count = 1;
		}
		return count;
	}

	private bool isInteger(float f){
		// Uses a tolerance compare because Mathf.Pow returns a float, which may land just off a
		// whole number.
		return Mathf.Approximately(f, Mathf.RoundToInt(f));
	}
	#endregion
}
