/*
 * Makes a blob shadow follow its ball. Awake records the offset and rotation, and each frame
 * restores that offset from the ball's position while keeping the original rotation.
 */
using UnityEngine;

public class BlobShadowController : MonoBehaviour {

    public GameObject ball;

    private Vector3 distanceFromBall;
    private Vector3 shadowEuler;

    void Awake()
    {
        // ball must be assigned before Awake, since only Update checks it for null.
        distanceFromBall = transform.position - ball.transform.position;
        shadowEuler = transform.eulerAngles;
    }

    void Start()
    {
    }
	
	void Update () {

        if (ball != null)
        {
            UpdateBlobShadowPosition();
        }
	}

    void UpdateBlobShadowPosition()
    {
        transform.position = ball.transform.position + distanceFromBall;
        transform.eulerAngles = shadowEuler;
    }
}
