/*
 * Triggers the cmd-based upload once, when this component's Start runs.
 */
using UnityEngine;

public class FunctionDEMO : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        DBManager.uploadData();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
