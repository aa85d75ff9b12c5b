/*
 * Collects every child of this object into lstLine in order, showing the first 11 and hiding the
 * rest. GameManager.ReplayClick restores the same split.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapManager : MonoBehaviour {

	public static MapManager instance;
	public List<GameObject> lstLine = new List<GameObject>();
	
	// Use this for initialization
	void Start() 
	{
		if (instance == null) 
		{
			instance = this;
		}	
		for (int i=0; i<transform.childCount; i++) {
			lstLine.Add(transform.GetChild(i).gameObject);
			if(i<11)
			{
				lstLine[i].SetActive(true);
			}
			else
			{
				lstLine[i].SetActive(false);
			}
		}
	}

}
