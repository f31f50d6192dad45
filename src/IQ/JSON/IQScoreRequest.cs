/*
 * Payload for submitting a round result: score, level, end reason, duration, round id and the
 * products used, each paired with a level.
 */
using UnityEngine;
using System.Collections.Generic;

namespace IQ.JSON
{
	public class IQScoreRequest : IQData 
	{
		public int score;
		public int level;
        public string end_reason;
        public int duration;

        public List<ScoreProductInfo> products;

        public int round_id;
    }

	public class ScoreProductInfo {
        public string product;
        public int level;
	}
}
