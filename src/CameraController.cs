/*
 * Eases the camera each frame toward the Player-tagged object, clamped to x in ±15 and y in ±5, at
 * z -100.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

    public Transform player;
    private float smooth = 6f;
    private Vector3 cam_limits = new Vector3(15,5,0);
    // Use this for initialization
    void Start () {
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }
    
    // Update is called once per frame
    void Update ()
    {
        float x = Mathf.Clamp(player.transform.position.x,-cam_limits.x,cam_limits.x);
        float y = Mathf.Clamp(player.transform.position.y,-cam_limits.y,cam_limits.y);
        // At 60 fps, deltaTime times 6 closes a tenth of the gap each frame.
        transform.position = Vector3.Lerp(transform.position,new Vector3(x,y,-100),Time.deltaTime * smooth);
    }
}
