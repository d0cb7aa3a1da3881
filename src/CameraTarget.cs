/*
 * Moves this object to where the camera should look and sizes the main camera to match. Each frame
 * Update picks that point from the objects tagged "Player": the DeathPoint object when there are
 * none, the player itself when there is one, and the centre of all players when there are several.
 * OnFindMiddlePoint computes that centre and resizes the camera in the same call. ShakeCamera
 * jolts the object around Target, and while inShake is set Update stops moving it. Start has to
 * fill in the camera reference and platformCameraSize before Update's one-player and
 * several-player cases can work.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets._2D;

public class CameraTarget : MonoBehaviour
{
    /// <summary>
    /// Point the object should sit at, with z held at -10 when it is derived from players or
    /// DeathPoint.
    /// </summary>
    public Vector3 Target;

    /// <summary>
    /// While true, Update stops tracking players and keeps Target equal to the current position.
    /// </summary>
    public bool missionFinished;
    public bool inShake;

    public Mission missionCam;
    public GameObject mainCamera;

    /// <summary>
    /// Default orthographic size and zoom-out threshold: 90 for "Steam", 70 for "Mobile", and left
    /// at 0 for any other edition.
    /// </summary>
    public int platformCameraSize;

	// Use this for initialization
	void Start ()
    {
        if (GameObject.Find("Mission") != null && GameObject.Find("Mission").GetComponent<Mission>() != null)
        {
            missionCam = GameObject.Find("Mission").GetComponent<Mission>();
        }

        if (GameObject.Find("Main Camera") != null)
        {
            mainCamera = GameObject.Find("Main Camera");
        }

        if (GameManager.gameEdition == "Steam")
        {
            platformCameraSize = 90;
        }

        if (GameManager.gameEdition == "Mobile")
        {
            platformCameraSize = 70;
        }

        if (GameManager.gameEdition == "Mobile" && this.gameObject.GetComponent<MELNEDOR.MapItem>() != null)
        {
            this.gameObject.GetComponent<MELNEDOR.MapItem>().enabled = false;
        }
	}

    void Update()
    {
        if (!missionFinished && !inShake)
        {
            GameObject[] playersArray = GameObject.FindGameObjectsWithTag("Player");
            if (playersArray.Length == 0 && GameObject.Find("DeathPoint") != null)
            {
                Target = GameObject.Find("DeathPoint").transform.position + new Vector3(0, 0, -10);
            }

            if (playersArray.Length == 1)
            {
                // A null parent means the camera has not yet been attached to the lone player. It
                // is attached once here and then moves with that player through the else branch.
                if (mainCamera.transform.parent == null)
                {
                    // Turned off so the follow script does not fight the parenting below.
                    mainCamera.GetComponent<Camera2DFollow>().enabled = false;

                    Target = playersArray[0].transform.position + new Vector3(0, 0, -10);
                    GameObject.Find("Main Camera").GetComponent<Camera>().orthographicSize = platformCameraSize;

                    if (mainCamera.GetComponent<BoxCollider>() != null)
                    {
                        mainCamera.GetComponent<BoxCollider>().size = new Vector3(400, 280, 55);
                    }

                    // Both the camera and this object are parented to the player at a local offset
                    // of (0, 0, -10).
                    mainCamera.transform.parent = playersArray[0].transform;
                    mainCamera.transform.localPosition = new Vector3(0, 0, -10);

                    this.gameObject.transform.parent = playersArray[0].transform;
                    this.gameObject.transform.localPosition = new Vector3(0, 0, -10);
                }
                else
                {
                    Target = playersArray[0].transform.position + new Vector3(0, 0, -10);

                    if (!inShake)
                    {
                        this.gameObject.transform.position = Target;
                    }
                }
            }

            // With several players the camera is not reparented; this object moves to their
            // centre, and the call also resizes the camera.
            if (playersArray.Length > 1)
            {
                Target = OnFindMiddlePoint(playersArray);

                if (!inShake)
                {
                    this.gameObject.transform.position = Target;
                }
            }
        }
        else if (!inShake)
        {
            // Keeps Target on the object while tracking is off, so a shake is centred on where it
            // stands.
            Target = this.gameObject.transform.position;
        }
    }

    /// <summary>
    /// Takes the min and max x and y of all players and returns the centre of that box at z -10;
    /// the array must hold at least one element. The zoom is half the larger span plus a 40 margin,
    /// floored. Example: x 0..200 and y 0..50 give centre (100, 25, -10); 100 + 40 = 140 &gt; 90,
    /// so size 140 and collider 560×280×55.
    /// </summary>
    public Vector3 OnFindMiddlePoint(GameObject[] listOfPlayers)
    {
        float maxX;
        float minX = listOfPlayers[0].transform.position.x;

        float maxY;
        float minY = listOfPlayers[0].transform.position.y;

        maxX = listOfPlayers[0].transform.position.x;
        maxY = listOfPlayers[0].transform.position.y;

        for (int i = 1; i < listOfPlayers.Length; i++)
        {
            if (listOfPlayers[i].transform.position.x > maxX)
            {
                maxX = listOfPlayers[i].transform.position.x;
            }

            if (listOfPlayers[i].transform.position.x < minX)
            {
                minX = listOfPlayers[i].transform.position.x;
            }

            if (listOfPlayers[i].transform.position.y > maxY)
            {
                maxY = listOfPlayers[i].transform.position.y;
            }

            if (listOfPlayers[i].transform.position.y < minY)
            {
                minY = listOfPlayers[i].transform.position.y;
            }
        }

        float xDistance = Mathf.Abs(maxX - minX);
        float yDistance = Mathf.Abs(maxY - minY);

        float x = minX + (xDistance / 2);
        float y = minY + (yDistance / 2);

        Vector3 middlePoint = new Vector3(x, y, -10);

        if (xDistance > yDistance)
        {
            if ((xDistance / 2) + 40 > platformCameraSize)
            {
                mainCamera.GetComponent<Camera>().orthographicSize = Mathf.FloorToInt((xDistance / 2) + 40);
                if (mainCamera.GetComponent<BoxCollider>() != null)
                {
                    mainCamera.GetComponent<BoxCollider>().size = new Vector3(Mathf.FloorToInt((xDistance / 2) + 40) * 4, Mathf.FloorToInt((xDistance / 2) + 40) * 2, 55);
                }
            }
        }
        else
        {
            if ((yDistance / 2) + 40 > platformCameraSize)
            {
                mainCamera.GetComponent<Camera>().orthographicSize = Mathf.FloorToInt((yDistance / 2) + 40);
            }

            if (mainCamera.GetComponent<BoxCollider>() != null)
            {
                mainCamera.GetComponent<BoxCollider>().size = new Vector3(Mathf.FloorToInt((yDistance / 2) + 40) * 4, Mathf.FloorToInt((yDistance / 2) + 40) * 2, 55);
            }
        }

        // When both spans fit inside the platform size, the camera goes back to its default size
        // and collider.
        if((xDistance / 2) + 40 <= platformCameraSize && (yDistance / 2) + 40 <= platformCameraSize)
        {
            mainCamera.GetComponent<Camera>().orthographicSize = platformCameraSize;
            if (mainCamera.GetComponent<BoxCollider>() != null)
            {
                mainCamera.GetComponent<BoxCollider>().size = new Vector3(400, 280, 55);
            }
        }

        return middlePoint;
    }

    public void OnShakeCamera(int shakeMagnitude)
    {
        StartCoroutine(ShakeCamera(shakeMagnitude));
    }

    /// <summary>
    /// Does nothing for plane missions, and needs missionCam to be set. With magnitude 5 the object
    /// visits offsets (-5, 0), (+5, +5), (0, -5) and (-5, +5) from Target, 0.01 s apart. inShake
    /// clears right after the last move, so later Update frames put it back on Target.
    /// </summary>
    public IEnumerator ShakeCamera(int _shakeMagnitude)
    {
        if (missionCam.missionType != Mission.MissionType.plane)
        {
            inShake = true;

            this.transform.position = new Vector3(Target.x - _shakeMagnitude, Target.y, Target.z);
            yield return new WaitForSeconds(0.01f);
            this.transform.position = new Vector3(Target.x + _shakeMagnitude, Target.y + _shakeMagnitude, Target.z);
            yield return new WaitForSeconds(0.01f);
            this.transform.position = new Vector3(Target.x, Target.y - _shakeMagnitude, Target.z);
            yield return new WaitForSeconds(0.01f);
            this.transform.position = new Vector3(Target.x - _shakeMagnitude, Target.y + _shakeMagnitude, Target.z);

            inShake = false;
        }
    }
}
