/*
 * Concrete SmartTerrainTrackerAbstractBehaviour subclass that only adds an empty public
 * constructor.
 */
using UnityEngine;

namespace Vuforia
{
    public class SmartTerrainTrackerBehaviour : SmartTerrainTrackerAbstractBehaviour
    {
		public SmartTerrainTrackerBehaviour() {
		}
    }
}
