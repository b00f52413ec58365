using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Border meshes of a player's domain: a line on each side of a hex whose bit is set in flags.
/// </summary>
public static class DomainFactory
{
	/// <summary>
	/// Each border side takes the piece that joins its neighbouring sides: domains[0] stands alone,
	/// [1] joins the side before it, [2] the side after it, [3] both; with fewer pieces the index
	/// wraps.
	/// </summary>
	public static Mesh Create(List<Mesh> domains, int flags)
	{
		return MeshFactory.CombineSides(side => {
			int variant = (UnityHelper.HasFlag(flags, (byte)(1 << ((side + 5) % 6))) ? 1 : 0)
				+ (UnityHelper.HasFlag(flags, (byte)(1 << ((side + 1) % 6))) ? 2 : 0);
			return domains[variant % domains.Count];
		}, flags);
	}
}
