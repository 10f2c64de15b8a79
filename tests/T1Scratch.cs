using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class T1Scratch : PlayTest
{
	static void Log(string s) => File.AppendAllText("/tmp/t1/scratch.txt", s + "\n");
	string State() { var p = Players.currentPlayer; return $"t={Time.time:0.00} p={(p==null?"none":p.transform.position.ToString()+" l"+p.lives+" s"+p.score+" sp"+p.specialAttack+" act"+p.activeSpecialAttack+"/"+p.specialActive+" amt"+p.specialAttackAmount+" inv"+p.invincible)} ts={Time.timeScale} proj=[{string.Join(";", Projectiles.allProjectiles.Select(x => x.transform.position + (x.owner==null?"E":"P")))}] en=[{string.Join(";", Enemies.allEnemies.Select(e => e.name + e.transform.position + "l" + e.lives))}] sol=[{string.Join(";", Soldiers.allSoldiers.Select(e => e.name + e.transform.position+"l"+e.lives))}] civ={Civilians.allCivilians.Count} pu={PickUps.allPickUps.Count} des=[{string.Join(";", Destructibles.allDestructibles.Select(e => e.name + e.transform.position+"l"+e.lives))}] panel={InterfaceScript.instance.currentPanel}"; }
	string Short() { var p = Players.currentPlayer; return $"p={(p==null?"none":"x"+p.transform.position.x.ToString("0")+" l"+p.lives+" s"+p.score+" sp"+p.specialAttack+" act"+p.activeSpecialAttack+"/"+p.specialActive+" amt"+p.specialAttackAmount+" inv"+p.invincible)} ts={Time.timeScale} projE={Projectiles.allProjectiles.Count(x=>x.owner==null)} projP={Projectiles.allProjectiles.Count(x=>x.owner!=null)} en=[{string.Join(";", Enemies.allEnemies.Select(e => e.name.Substring(5,4) + "l" + e.lives))}] sol=[{string.Join(";", Soldiers.allSoldiers.Select(e => e.name.Substring(0,4)+"l"+e.lives))}] civ={Civilians.allCivilians.Count} pu={PickUps.allPickUps.Count} des=[{string.Join(";", Destructibles.allDestructibles.Select(e => e.name.Substring(0,4)+"l"+e.lives))}] panel={InterfaceScript.instance.currentPanel}"; }
	[Fact]
	public void Explore()
	{
		File.WriteAllText("/tmp/t1/scratch.txt", "");
		Do("wait 8", "click MenuPlayButton", "wait 6");
		string[] cmds = File.ReadAllLines("/tmp/t1/cmds.txt");
		foreach (string c in cmds)
		{
			if (c.StartsWith("trace ")) { int n = int.Parse(c.Substring(6)); string last = ""; for (int i = 0; i < n; i++) { EngineLoop.Step(); string st = Short(); if (st != last) Log($"t={Time.time:0.00} " + st); last = st; } continue; }
			if (c == "state") { Log(State()); continue; }
			if (c == "mobile") { Boot(true); Do("wait 8", "click MenuPlayButton", "wait 6"); continue; }
			Log("> " + c + " " + Do(c));
		}
	}
}
