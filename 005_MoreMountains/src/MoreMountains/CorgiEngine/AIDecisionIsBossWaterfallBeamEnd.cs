/*
 * Returns true whenever the assigned LaserBeam reports it is inactive; LaserBeam must be assigned
 * before evaluation.
 */
using System;
using UnityEngine;
using MoreMountains.Tools;
using Random = UnityEngine.Random;

namespace MoreMountains.CorgiEngine
{	
	public class AIDecisionIsBossWaterfallBeamEnd : AIDecision
	{
		public LaserEyeBeam LaserBeam;

		public override bool Decide()
		{
			return !LaserBeam.IsActive;
		}
	}
}
