/*
 * Collects child GameObjects of a MonoBehaviour, found by name under its transform, into one list
 * so they can be toggled or processed together. Single lookups that return null are skipped, and
 * repeated gathers can add duplicates.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LocalExt;

public class UnityObjectStore
{
	private List<GameObject> store;

	public UnityObjectStore(){
		store = new List<GameObject> ();
	}

	public void GatherGameObjects(MonoBehaviour origin, params string[] names){
		foreach (string name in names) {
			GameObject obj = origin.transform.GetGameObjectFromChildren(name);
			if(obj == null){
				continue;
			}
			store.Add(obj);
		}
	}

	public void GatherAllGameObjects(MonoBehaviour origin, params string[] names){
		foreach (string name in names) {
			store.AddRange (origin.transform.GetGameObjectsFromChildren (name));
		}
	}

	public void SetActive(bool b){
		Apply(obj => obj.active = b);
	}

	public void Apply(Action<GameObject> apply){
		foreach (GameObject obj in store) {
			apply.Invoke(obj);
		}
	}
}
