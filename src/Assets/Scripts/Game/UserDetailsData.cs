/*
 * Player details saved in User.dat: name, chosen player prefab, credits.
 */
using System;

[Serializable]
public class UserDetailsData
{
	public string name = "Player";
	public string player = "Jeep_Prefab";
	public int credits = 0;
}
