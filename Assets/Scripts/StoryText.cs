/*
 * Maps one database row of story text for a star: a scan result and three star texts.
 */
using SQLite4Unity3d;
using UnityEngine;

public class StoryText{
	
	public StoryText(){
	}
	
	[AutoIncrement, PrimaryKey]
	public int id {get; set;}
	public int star { get; set; }
	public string scan_result { get; set; }
	public string text_star_1 { get; set; }
	public string text_star_2 { get; set; }
	public string text_star_3 { get; set; }
}
