/*
 * Drives one on-screen panel, top_subscroll1, through shared static events. Other code invokes the
 * events, and the listeners attached in Start show, hide, re-skin or move the panel. Because the
 * events are static, an invocation made before Start has run reaches no listener.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CustomizationView : MonoBehaviour
{
    public static StringEvent onActiveCustomizationView = new StringEvent();
    public static ViewSpriteEvent onChangeSprite = new ViewSpriteEvent();
    public static ViewStringEvent onSwitchSprite = new ViewStringEvent();
    public static ViewVector3Event onLocateGameObject = new ViewVector3Event();
    public static UnityEvent onGameEnd = new UnityEvent();
    public GameObject top_subscroll1;
    UnityAction<string> active_listener;
    UnityAction<EView, Sprite> change_sprite_listener;
    UnityAction<EView, string> switch_sprite_listener;
    UnityAction<EView, Vector3> locate_listener;
    UnityAction game_end_listener;

    void Start()
    {
        onActiveCustomizationView.AddListener(active_listener = (string anchor)=> {
            Utils.log($"onActiveCustomizationView -> anchor: {anchor}");
            switch (anchor)
            {
                // Only this anchor shows the panel; "BackToStone" and any other anchor leave it
                // unchanged.
                case "MemoryStrategy":
                    top_subscroll1.SetActive(true);
                    break;
                case "BackToStone":
                    break;
            }
        });

        // The EView argument is not checked, so every sprite change lands on the panel's Image.
        onChangeSprite.AddListener(change_sprite_listener = (EView anchor, Sprite sprite) => {
            Image img = top_subscroll1.GetComponent<Image>();
            img.sprite = sprite;
        });

        onSwitchSprite.AddListener(switch_sprite_listener = (EView anchor, string command) => {
            // Any command other than "on", in any letter case, hides the panel.
            bool isOn = command.ToLower().Equals("on");
            if (anchor == EView.TopScrollSub1) {
                top_subscroll1.SetActive(isOn);
            }
        });
        
        onLocateGameObject.AddListener(locate_listener = (EView anchor, Vector3 position) => {
            if (anchor == EView.TopScrollSub1) {
                // localPosition is relative to the parent transform, so the position is given in
                // the parent's space.
                top_subscroll1.transform.localPosition = position;
            }
        });

        onGameEnd.AddListener(game_end_listener = () => {
            top_subscroll1.SetActive(false);
        });
    }

    // The events are static: a destroyed view takes its listeners off them.
    void OnDestroy()
    {
        onActiveCustomizationView.RemoveListener(active_listener);
        onChangeSprite.RemoveListener(change_sprite_listener);
        onSwitchSprite.RemoveListener(switch_sprite_listener);
        onLocateGameObject.RemoveListener(locate_listener);
        onGameEnd.RemoveListener(game_end_listener);
    }

    void Update()
    {
        
    }
}
