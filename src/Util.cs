/*
 * Static helpers for several jobs. They give a signed angle between vectors and map a world
 * position to a grid cell of a matrix object. They also place a banner hook, check connectivity
 * with a DNS lookup and test a PlatformGUI state. Nothing depends on the MonoBehaviour instance,
 * and the constructor, Start and Update do no work.
 */
using UnityEngine;
using System.Net;

public class Util : MonoBehaviour {
    public Util() {
    }

    private void Start() {
    }

    private void Update() {
    }

    /// <summary>
    /// Gives the angle in degrees, between -180 and 180, from v1 to v2, with its sign set by the
    /// direction of the turn about n. With Unity's Cross, turning from right to forward about up
    /// gives -90.
    /// </summary>
    public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n) {
        return Mathf.Atan2(Vector3.Dot(n, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Cell size is ballSize × spritePlane × ballPerInCanvas. x is counted from the matrix's left
    /// edge, which lies half the scaled width left of its position. For example, with cell size 1
    /// and width 8, posx 0.5 right of the matrix gives x 4.5 and column 4. FloorToInt makes
    /// positions left of the edge negative.
    /// </summary>
    public static Vector2 worldToMatrix(GameObject matrix, float posx, float posy, float ballSize) {
        if (matrix.GetComponent<MatrixScript>().isFliped) {
            float calcMatrixWidth = matrix.GetComponent<MatrixScript>().matrixWidth / 2 * GameManagerScript.spritePlane * (ballSize * matrix.GetComponent<MatrixScript>().ballPerInCanvas);

            float x = (posx - matrix.transform.position.x + calcMatrixWidth);
            float y = posy - matrix.transform.position.y;

            int i = Mathf.FloorToInt(x / (ballSize * GameManagerScript.spritePlane * matrix.GetComponent<MatrixScript>().ballPerInCanvas));
            int j = Mathf.FloorToInt(y / (ballSize * GameManagerScript.spritePlane * matrix.GetComponent<MatrixScript>().ballPerInCanvas));

            return new Vector2(i, j);
        }
        else {
            float calcMatrixWidth = matrix.GetComponent<MatrixScript>().matrixWidth / 2 * GameManagerScript.spritePlane * (ballSize * matrix.GetComponent<MatrixScript>().ballPerInCanvas);

            float x = (posx - matrix.transform.position.x + calcMatrixWidth);
            // Unflipped matrices count rows downward from the matrix position, while flipped ones
            // count upward.
            float y = -(posy - matrix.transform.position.y);

            int i = Mathf.FloorToInt(x / (ballSize * GameManagerScript.spritePlane * matrix.GetComponent<MatrixScript>().ballPerInCanvas));
            int j = Mathf.FloorToInt(y / (ballSize * GameManagerScript.spritePlane * matrix.GetComponent<MatrixScript>().ballPerInCanvas));

            return new Vector2(i, j);
        }
    }

    public static bool isRetinaScreen() {
        return false;
    }

    public static bool isIphoneOrIpod() {
        return false;
    }

    /// <summary>
    /// Both screen checks return false, so only the last branch runs. It gives a 720-wide banner
    /// centred horizontally with y = height − 80; a width of 1024 gives x = 152.
    /// </summary>
    public static void iOSDrawFlurryBanner(string hookID, bool isTop) {
        int x, y;
        if (isRetinaScreen()) {
            if (isIphoneOrIpod()) {
                x = (Screen.width / 2 - 320) / 2;
                y = Screen.height / 2 - 50;
            }
            else { //iPad
                x = (Screen.width / 2 - 720) / 2;     //breite des banners, ueber div2 wird halbiert
                y = Screen.height / 2 - 80; //hoehe unten (fuer iPad animationen groesser)
            }
        }
        else {
            if (isIphoneOrIpod()) {
                x = (Screen.width - 320) / 2;
                y = Screen.height - 50;
            }
            else { //iPad
                x = (Screen.width - 720) / 2;     //breite des banners, ueber div2 wird halbiert
                y = Screen.height - 80; //hoehe unten (fuer iPad animationen groesser)
            }
        }

        if (isTop) {
            // isTop overrides the vertical position with 0 after the branches.
            y = 0;
        }

        FlurryBinding.getHook(hookID, x, y);
    }

    /// <summary>
    /// Resolves a host name by DNS. Any exception, including having no network, counts as offline,
    /// and the call blocks until the lookup ends.
    /// </summary>
    public static bool HasInternet() {
        try {
            Dns.GetHostEntry("www.google.com");
            return true;
        }
        catch {
            return false;
        }
    }

    /// <summary>
    /// True only for a non-null GUI whose current method is one of the five listed screens and
    /// whose expand flag is set. Every other state gives false.
    /// </summary>
    public static bool isPlatformActive(PlatformGUI platformGUI) {
        if (platformGUI != null) {
            if (platformGUI.currentGUIMethod != platformGUI.Hide) {
                if (platformGUI.currentGUIMethod == platformGUI.showBanner ||
                    platformGUI.currentGUIMethod == platformGUI.MainScreenPortrait ||
                    platformGUI.currentGUIMethod == platformGUI.MainScreenLandScape ||
                    platformGUI.currentGUIMethod == platformGUI.UpdateProfilePortrait ||
                    platformGUI.currentGUIMethod == platformGUI.UpdateProfileScreen) {
                    if (platformGUI.expand == true) {
                        return true;
                    }
                }
            }
        }
        return false;
    }
}
