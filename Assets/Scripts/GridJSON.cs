/*
 * Maps one database row for a grid: slot, name, grid data, star index, order in star, sequence and
 * swipe limit.
 */
using SQLite4Unity3d;
using UnityEngine;

public class GridJSON{

	public GridJSON(){
	}

	[AutoIncrement, PrimaryKey]
	public int id {get; set;}
	public int slot {get; set;}
	public string name {get; set;}
	public string grid_data {get; set;}
	public int star_index {get; set;}
	public int order_in_star {get; set;}
	public int sequenceID {get; set;}
	public int maxSwipe {get;set;}
}
