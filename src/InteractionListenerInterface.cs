using UnityEngine;


public interface InteractionListenerInterface
{
    // Invoked when a hand grip is detected.
    void HandGripDetected(long userId, int userIndex, bool isRightHand, bool isHandInteracting, Vector3 handScreenPos);

    // Invoked when a hand release is detected.
    void HandReleaseDetected(long userId, int userIndex, bool isRightHand, bool isHandInteracting, Vector3 handScreenPos);

    // Invoked on detection of press-click.
    bool HandClickDetected(long userId, int userIndex, bool isRightHand, Vector3 handScreenPos);
}
