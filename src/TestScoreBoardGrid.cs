/*
 * On each Space press, shows a random number of the grid parent's children, from 1 to
 * max_cell_count, and hides the rest. The column count follows the same rounded-up square-root
 * rule as the score board, and cell width is the parent width split evenly across the columns.
 * Start collects the children once, so cells added later are not seen.
 */
using UnityEngine;

using UnityEngine.UI;


using System.Collections.Generic;

 

public class TestScoreBoardGrid : MonoBehaviour

{

	// Public Variables

	public int max_cell_count = 6;

	

	// Private Variables

	private int max_column_count = 3;

	public RectTransform rect_transform_parent;



	[SerializeField]

	private List<GameObject> cells = new List<GameObject>();

	private GridLayoutGroup grid_layout_group;

	private float parent_width;

	private int column_count = 1;

	private float new_cell_width;



    // Use this for initialization

	void Start()

	{

		grid_layout_group = rect_transform_parent.GetComponent<GridLayoutGroup>();

		parent_width = rect_transform_parent.rect.width;

		Debug.Log(parent_width);

		for (int i = 0; i < rect_transform_parent.childCount; i++) {

			cells.Add(rect_transform_parent.GetChild(i).gameObject);

		}

	}

    // Update is called once per frame

    void Update()

    {

		if (Input.GetKeyDown(KeyCode.Space)) {	

			// The int overload of Random.Range excludes its upper bound, so the +1 makes
			// max_cell_count reachable.
			int cell_count = Random.Range(1, max_cell_count + 1);

			activateCell(cell_count);

		}

    }



	private void activateCell(int cell_count){

		for (int i = 0; i < cells.Count; i++) {

			cells[i].SetActive(false);

		}

        // Needs at least max_cell_count children under the parent, or indexing past the cell list
        // throws.
        for (int i = 0; i < cell_count; i++)

        {

            cells[i].SetActive(true);

        }

        // Here the count itself is passed rather than a zero-based index; 6 cells give root 2.449,
        // which rounds up to 3 columns, each a third of the width.
        column_count = calculateColumnCount(cell_count);

		Debug.Log(string.Format("Cell Count: {0}, Column Count: {1}", cell_count, column_count));

		if (column_count < 1) {

			column_count = 1;

		}

		grid_layout_group.constraintCount = column_count;

		new_cell_width = parent_width / column_count;

		Debug.Log(string.Format("new_cell_width: {0}", new_cell_width));

		Vector2 v2 = grid_layout_group.cellSize;

		v2.x = new_cell_width;

		grid_layout_group.cellSize = v2;

	}



	/// <summary>
	/// Unlike the score board's version, this one has no lower clamp, so activateCell applies the
	/// minimum of 1 after the call.
	/// </summary>
	private int calculateColumnCount(int cell_count){

		int count;

		if (cell_count < 10) {

			float sqrt_c = Mathf.Pow(cell_count, 0.5f);

			count = isInteger(sqrt_c) ? (int) sqrt_c : ((int) sqrt_c) + 1;

		} else {

			count = max_column_count; //3;

		}

		return count;

	}



	private bool isInteger(float f){

		return Mathf.Approximately(f, Mathf.RoundToInt(f));

	}

}
