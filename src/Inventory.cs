/*
 * Stores items by name. Lookups, removals and the listing use only the names, never the stored
 * objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class Inventory {
	private Dictionary<string, GameObject> items;
	
	public Inventory() {
		items = new Dictionary<string, GameObject>();
	}
	
	//adds an item
	public void addItem( string name, GameObject item ) {
		// Dictionary.Add throws if the name is already present, so each name can be held only once
		// at a time.
		items.Add( name, item );
	}
	public int numItems()
    {
		return items.Count;
	}
	public bool containsItem( string name ) {
		return items.ContainsKey( name );
	}
	
	//remove an item
	public void removeItem( string name ) {
		items.Remove( name );
	}
	
	//print out what you got
	public string toString() {
		string allItems = string.Empty;
		// Each name is followed by a space, so an empty inventory gives an empty string.
		foreach( KeyValuePair<string, GameObject> pair in items ) {
            allItems += pair.Key + " ";
		}
        return allItems;
	}
}
