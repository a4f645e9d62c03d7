/*
 * Draws a panel along the bottom of the screen for a MatrixEditorScript on the same GameObject: a
 * filename field, Prev and Next buttons that step ballColor and ballType with wrap-around, a
 * preview of the chosen ball, and Clear, Save and Load buttons. Save and Load pass the filename to
 * that component. Every rectangle is a fraction of Screen.width and Screen.height, so the layout
 * scales with the window.
 */
using UnityEngine;

public class GUIMatrixEditorScript : MonoBehaviour {
    /// <summary>
    /// Starting text of the field; OnGUI keeps replacing it with what GUI.TextField returns.
    /// </summary>
    private string filename = "matriz1";

    public int ballColor;
    public int ballType;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnGUI() {
        
            filename = GUI.TextField(new Rect(Screen.width * 0.1f, Screen.height * 0.85f, Screen.width * 0.5f, Screen.height * 0.025f), filename);

            if (GUI.Button(new Rect(Screen.width * 0.1f, Screen.height * 0.9f, Screen.width * 0.1f, Screen.height * 0.025f), "Prev")) {
                changeColor(-1);
            }

            
            // Type 0 shows the colour texture; any other type shows the special texture named by
            // the type number alone, for example ballType 2 loads special_2 whatever the colour.
            if (ballType == 0) {
                // The height uses Screen.width, so the preview stays square; the texture is loaded
                // again on each OnGUI call.
                GUI.DrawTexture(new Rect(Screen.width * 0.25f, Screen.height * 0.9f, Screen.width * 0.025f, Screen.width * 0.025f),
                    Resources.Load("Textures/Balls/Editor/ball_" + ballColor) as Texture2D);
            } else {
                GUI.DrawTexture(new Rect(Screen.width * 0.25f, Screen.height * 0.9f, Screen.width * 0.025f, Screen.width * 0.025f),
                    Resources.Load("Textures/Balls/Editor/special_" + ballType) as Texture2D);

            }

            if (GUI.Button(new Rect(Screen.width * 0.4f, Screen.height * 0.9f, Screen.width * 0.1f, Screen.height * 0.025f), "Next")) {
                changeColor(1);
            } 

            if (GUI.Button(new Rect(Screen.width * 0.1f, Screen.height * 0.95f, Screen.width * 0.1f, Screen.height * 0.025f), "Prev")) {
                changeType(-1);
            }

            // The cast turns the number back into the enum, so the label shows the BallType name.
            GUI.Label(new Rect(Screen.width * 0.2f, Screen.height * 0.95f, Screen.width * 0.5f, Screen.width * 0.05f), "" + (BallScript.BallType)ballType);

            if (GUI.Button(new Rect(Screen.width * 0.4f, Screen.height * 0.95f, Screen.width * 0.1f, Screen.height * 0.025f), "Next")) {
                changeType(1);
            }

            if (GUI.Button(new Rect(Screen.width * 0.6f, Screen.height * 0.9f, Screen.width * 0.1f, Screen.height * 0.05f), "Clear")) {
                // GetComponent looks up the component anew on each click.
                GetComponent<MatrixEditorScript>().clearMatrix();
            }

            if (GUI.Button(new Rect(Screen.width * 0.7f, Screen.height * 0.9f, Screen.width * 0.1f, Screen.height * 0.05f), "Save")) {
                GetComponent<MatrixEditorScript>().saveMatrix(filename);
            }

            if (GUI.Button(new Rect(Screen.width * 0.8f, Screen.height * 0.9f, Screen.width * 0.1f, Screen.height * 0.05f), "Load")) {
                GetComponent<MatrixEditorScript>().loadMatrix(filename);
            }
        
        
    }

    /// <summary>
    /// Both directions wrap over 0 to Length - 2, the colours before BALL_NONE: Next from
    /// AMEBA_GREEN goes to 0 and Prev from 0 to AMEBA_GREEN.
    /// </summary>
    private void changeColor(int dir) {
        ballColor += dir;
        if (ballColor < 0) {
            // With five BallColor values, Prev from 0 gives 3, and Next from 3 gives 0.
            ballColor = System.Enum.GetValues(typeof(BallScript.BallColor)).Length - 2;
        } else if (ballColor > (System.Enum.GetValues(typeof(BallScript.BallColor)).Length - 2)) {
            ballColor = 0;
        }
    }

    /// <summary>
    /// The same wrap over 0 to Length - 1, every BallType value.
    /// </summary>
    private void changeType(int dir) {
        ballType += dir;
        if (ballType < 0) {
            // With four BallType values, Prev from 0 gives 3, and Next from 3 gives 0.
            ballType = System.Enum.GetValues(typeof(BallScript.BallType)).Length - 1;
        } else if (ballType > (System.Enum.GetValues(typeof(BallScript.BallType)).Length - 1)) {
            ballType = 0;
        }
    }
}
