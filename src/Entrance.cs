/*
 * Relays sign-in from the static EntranceInterface event to the static View event, and holds a
 * shared static event for user list updates.
 */
using System.Collections.Generic;
using UnityEngine;

public class Entrance : MonoBehaviour
{
    public EntranceInterface ei;

    string root;

    //类别-姓名列表
    Dictionary<string, List<string>> class_users;

    private void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        EntranceInterface.onSignIn.AddListener(signIn);
    }

    void signIn()
    {
        View.onSignIn.Invoke();
    }

    public static ListStringAnchorEvent onUserUpdate = new ListStringAnchorEvent();
}
