using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base for bosses, holding the shared life bar and the dead and active flags. Subclasses skip
/// Update while inactive or dead.
/// </summary>
public class BossScript : MonoBehaviour {
	
	public string prefabName;
	public LifeScript life;
	
	public bool isBossDead;
	
	public bool isActive;
	
	public List<AttachPointScript> attachPointList;
	
	/// <summary>
	/// Most subclass isDead methods hide this one, so a call through a BossScript reference runs
	/// this version for them; Boss07Script overrides it.
	/// </summary>
	public virtual bool isDead() {
		return life.GetComponent<LifeScript>().life <= 0;
	}
	
	public void SetActive(bool active) {
		isActive = active;
	}
	
}
