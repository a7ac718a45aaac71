/*
 * Maps one database row of per-galaxy intro text, with three text parts keyed by galaxy number.
 */
using SQLite4Unity3d;
using UnityEngine;

public class GalaxyIntroText{
	
	public GalaxyIntroText(){
	}
	
	[AutoIncrement, PrimaryKey]
	public int id {get; set;}
	public int galaxy { get; set; }
	public string text_1 { get; set; }
	public string text_2 { get; set; }
	public string text_3 { get; set; }
}
