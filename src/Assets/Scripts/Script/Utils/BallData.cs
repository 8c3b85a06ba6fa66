/*
 * Static table of ball stats that the static constructor fills once, the first time BallData is
 * used, and that callers look up by id. The BallDetails constructor sets defaults equal to ball
 * 0's stats. The object initializers in FillBallData then overwrite all four values for each of
 * the seven entries.
 */
using UnityEngine;
using System.Collections.Generic;

public static class BallData
{
	public static List<BallDetails> balls;

	static BallData(){
		balls = new List<BallDetails>();

		FillBallData ();
	}

	private static void FillBallData(){
		balls.Add (new BallDetails(0)
		{ 
			curvePower = 3, 
			ballSpeed = 18, 
			curveBonus = 50, 
			coinBonus = 0
		});
		balls.Add (new BallDetails(1)
		{ 
			curvePower = 8, 
			ballSpeed = 15, 
			curveBonus = 150, 
			coinBonus = 200
		});		
		balls.Add (new BallDetails(2)
		{ 
			curvePower = 8, 
			ballSpeed = 18, 
			curveBonus = 150, 
			coinBonus = 150
		});
		balls.Add (new BallDetails(3)
		{ 
			curvePower = 5, 
			ballSpeed = 18, 
			curveBonus = 100, 
			coinBonus = 100
		});
		balls.Add (new BallDetails(4)
		{ 
			curvePower = 10, 
			ballSpeed = 19, 
			curveBonus = 150, 
			coinBonus = 200
		});
		balls.Add (new BallDetails(5)
		{ 
			curvePower = 5, 
			ballSpeed = 18, 
			curveBonus = 10, 
			coinBonus = 50
		});
		balls.Add (new BallDetails(6)
		{ 
			curvePower = 10, 
			ballSpeed = 20, 
			curveBonus = 200, 
			coinBonus = 200
		});
	}

	/// <summary>
	/// Linear search by id; an unknown id, such as 7 or -1, falls back to the first entry, ball 0.
	/// </summary>
	public static BallDetails GetBallById(int id){
		foreach (BallDetails ball in balls) {
			if(ball.id == id) return ball;
		}

		return balls [0];
	}


	public class BallDetails{
		public int id;
		public int curvePower;
		public int ballSpeed;
		public int curveBonus;
		public int coinBonus;

		public BallDetails(int id){
			this.id = id;
			this.curvePower = 3;
			this.ballSpeed = 18;
			this.curveBonus = 50;
			this.coinBonus = 0;
		}
	}
}
