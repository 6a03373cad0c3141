/*
 * Holds optional patrol settings and resolves each one through a fallback chain: a value set on
 * the override argument wins, then this instance's own value, then a fixed default. Null fields
 * and empty idle stances count as unset, so a partial override changes only the settings it fills
 * in while the rest fall through to the base.
 */
using System.Text;

namespace LorriTra.AI {
    public class PatrolBehaviour {
        public float?               PatrolVelocity;
        public float?               ChangeDirectionProbability;
        public PatrolLoopMode?      CurrentPatrolLoopMode;
        public string               IdleStance;
        public int?                 IdleDuration;

        /// <summary>
        /// Example: own velocity 2 with an override whose velocity is null gives 2; an override
        /// velocity of 3 gives 3; with neither set, the result is 1.
        /// </summary>
        public float                GetPatrolVelocity(PatrolBehaviour @override) {
            if (@override != null && @override.PatrolVelocity != null) {
                return (float)@override.PatrolVelocity;
            }

            if (PatrolVelocity != null) {
                return (float)PatrolVelocity;
            }

            return 1;
        }

        /// <summary>
        /// Falls back to 0 when neither value is set.
        /// </summary>
        public float                GetChangeDirectionProbability(PatrolBehaviour @override) {
            if (@override != null && @override.ChangeDirectionProbability != null) {
                return (float)@override.ChangeDirectionProbability;
            }

            if (ChangeDirectionProbability != null) {
                return (float)ChangeDirectionProbability;
            }

            return 0;
        }

        /// <summary>
        /// Falls back to PatrolLoopMode.Endless when neither value is set.
        /// </summary>
        public PatrolLoopMode       GetCurrentPatrolLoopMode(PatrolBehaviour @override) {
            if (@override != null && @override.CurrentPatrolLoopMode != null) {
                return (PatrolLoopMode)@override.CurrentPatrolLoopMode;
            }

            if (CurrentPatrolLoopMode != null) {
                return (PatrolLoopMode)CurrentPatrolLoopMode;
            }

            return PatrolLoopMode.Endless;
        }

        public string               GetIdleStance(PatrolBehaviour @override) {
            // An empty override stance does not mask the base stance; if no stance is set
            // anywhere, the result is null.
            if (@override != null && !string.IsNullOrEmpty(@override.IdleStance)) {
                return @override.IdleStance;
            }

            if (!string.IsNullOrEmpty(IdleStance)) {
                return IdleStance;
            }

            return null;
        }

        /// <summary>
        /// Falls back to 0 when neither value is set.
        /// </summary>
        public int                  GetIdleDuration(PatrolBehaviour @override) {
            if (@override != null && @override.IdleDuration != null) {
                return (int)@override.IdleDuration;
            }

            if (IdleDuration != null) {
                return (int)IdleDuration;
            }

            return 0;
        }

        /// <summary>
        /// Lists only the fields that are set, one per line, with the floats at two decimals; an
        /// instance with nothing set prints an empty string.
        /// </summary>
        public override string      ToString() {
            StringBuilder   sb  = new StringBuilder();

            if (PatrolVelocity != null) {
                sb.AppendFormat("PatrolVelocity: {0:F2}\n", PatrolVelocity);
            }

            if (ChangeDirectionProbability != null) {
                sb.AppendFormat("ChangeDirectionProbability: {0:F2}\n", ChangeDirectionProbability);
            }

            if (CurrentPatrolLoopMode != null) {
                sb.AppendFormat("CurrentPatrolLoopMode: {0}\n", CurrentPatrolLoopMode);
            }

            if (!string.IsNullOrEmpty(IdleStance)) {
                sb.AppendFormat("IdleStance: {0}\n", IdleStance);
            }

            if (IdleDuration != null) {
                sb.AppendFormat("IdleDuration: {0}", IdleDuration);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Prints resolved values instead, so every field appears, defaults included.
        /// </summary>
        public string               ToString(PatrolBehaviour @override) {
            return string.Format("PatrolVelocity: {0:F2}\nChangeDirectionProbability: {1:F2}\nCurrentPatrolLoopMode: {2},\nIdleStance: {3}\nIdleDuration: {4}", GetPatrolVelocity(@override), GetChangeDirectionProbability(@override), GetCurrentPatrolLoopMode(@override), GetIdleStance(@override), GetIdleDuration(@override));
        }
    }
}
