using UnityEngine;
using System.Collections;

public class PathScript : MonoBehaviour {
	public DotScript[] dotList = new DotScript[0];
	public LevelButtonScript level;
	private bool isShowing;
	private int currentDotIndex;

	// Use this for initialization
	void Awake () {
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void setVisible(bool visible) {
		for(int i = 0; i < dotList.Length; i++) {
			dotList[i].gameObject.renderer.enabled = visible;
		}
	}
	
	public void show() {
		StartCoroutine("showNextDot");
	}
	
	/// <summary>
	/// Reveals one dot per second and then unlocks the target level. For example, 5 dots unlock it
	/// after 5 seconds. An empty dot list unlocks it at once.
	/// </summary>
	private IEnumerator showNextDot () {
		for(int i = 0; i < dotList.Length; i++) {
			dotList[i].show();
			yield return new WaitForSeconds(1);
		}
		level.show();
	}
}
