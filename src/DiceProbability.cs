/*
 * Holds a fixed table of attacker win probabilities, keyed first by the number of attackers and
 * then by the number of defenders, and looks entries up in it. The table is built by
 * createWinningProbability when the static field is initialized and is then shared by every
 * lookup; the instance constructor does nothing.
 */
using System.Collections.Generic;

namespace WarOfDice
{
    public class DiceProbability
    {
        public DiceProbability() {

        }

        /// <summary>
        /// Outer keys run from 2 to 12 attackers and inner keys from 1 to 12 defenders, 132 entries
        /// in all.
        /// </summary>
        public static Dictionary<int, Dictionary<int, float>> winningProbability = createWinningProbability();
        /// <summary>
        /// Indexes attackers first, then defenders: getAttackWiningProbability(3, 2) returns
        /// 0.777348. An attacker count outside 2 to 12 or a defender count outside 1 to 12 makes
        /// the Dictionary indexer throw KeyNotFoundException.
        /// </summary>
        public static float getAttackWiningProbability(int numAttackers, int numDefenders) {
            return winningProbability[numAttackers][numDefenders];
        }

        /// <summary>
        /// Private and called only by the field initializer, so the table is built once and then
        /// reused.
        /// </summary>
        private static Dictionary<int, Dictionary<int, float>> createWinningProbability() {
            Dictionary<int, Dictionary<int, float>> winningProbability = new Dictionary<int, Dictionary<int, float>>();

            // Each inner dictionary must exist before the rows below are filled, because reading a
            // missing outer key throws instead of creating it.
            for (int t = 2; t <= 12; t++) {
                winningProbability[t] = new Dictionary<int, float> ();
            }

            // Each block fills one attacker count; within a row the values never rise as the
            // number of defenders grows.
            winningProbability[2][1] = 0.837154f;
            winningProbability[2][2] = 0.452522f;
            winningProbability[2][3] = 0.16224f;
            winningProbability[2][4] = 0.040897f;
            winningProbability[2][5] = 0.007784f;
            winningProbability[2][6] = 0.001127f;
            winningProbability[2][7] = 0.000133f;
            winningProbability[2][8] = 0.000017f;
            // Zero entries are stored rather than left out, so lookups for these pairs return 0
            // instead of throwing.
            winningProbability[2][9] = 0f;
            winningProbability[2][10] = 0f;
            winningProbability[2][11] = 0f;
            winningProbability[2][12] = 0f;

            // Three attackers: 0.970765 against a single defender, falling to 0 against twelve.
            winningProbability[3][1] = 0.970765f;
            winningProbability[3][2] = 0.777348f;
            winningProbability[3][3] = 0.460026f;
            winningProbability[3][4] = 0.201239f;
            winningProbability[3][5] = 0.067148f;
            winningProbability[3][6] = 0.017547f;
            winningProbability[3][7] = 0.003766f;
            winningProbability[3][8] = 0.000666f;
            winningProbability[3][9] = 0.000089f;
            winningProbability[3][10] = 0.000010f;
            winningProbability[3][11] = 0.000001f;
            winningProbability[3][12] = 0f;

            // Four attackers is the smallest count whose row has no zero entry; against twelve
            // defenders it still holds 0.000013.
            winningProbability[4][1] = 0.996669f;
            winningProbability[4][2] = 0.936099f;
            winningProbability[4][3] = 0.742055f;
            winningProbability[4][4] = 0.465692f;
            winningProbability[4][5] = 0.229753f;
            winningProbability[4][6] = 0.090753f;
            winningProbability[4][7] = 0.029323f;
            winningProbability[4][8] = 0.007958f;
            winningProbability[4][9] = 0.001836f;
            winningProbability[4][10] = 0.000345f;
            winningProbability[4][11] = 0.000064f;
            winningProbability[4][12] = 0.000013f;

            // With five attackers the two-defender entry is already 0.986527.
            winningProbability[5][1] = 0.999784f;
            winningProbability[5][2] = 0.986527f;
            winningProbability[5][3] = 0.906310f;
            winningProbability[5][4] = 0.717258f;
            winningProbability[5][5] = 0.468050f;
            winningProbability[5][6] = 0.251188f;
            winningProbability[5][7] = 0.111809f;
            winningProbability[5][8] = 0.041255f;
            winningProbability[5][9] = 0.013154f;
            winningProbability[5][10] = 0.003618f;
            winningProbability[5][11] = 0.000770f;
            winningProbability[5][12] = 0.000190f;

            winningProbability[6][1] = 0.999988f;
            winningProbability[6][2] = 0.997860f;
            winningProbability[6][3] = 0.973212f;
            winningProbability[6][4] = 0.879841f;
            winningProbability[6][5] = 0.698680f;
            winningProbability[6][6] = 0.471338f;
            winningProbability[6][7] = 0.268544f;
            winningProbability[6][8] = 0.129463f;
            winningProbability[6][9] = 0.053520f;
            winningProbability[6][10] = 0.019138f;
            winningProbability[6][11] = 0.006032f;
            winningProbability[6][12] = 0.001610f;

            // Entries written as 1.000000f are exactly 1, so multiplying a running probability by
            // them leaves it unchanged.
            winningProbability[7][1] = 1.000000f;
            winningProbability[7][2] = 0.999727f;
            winningProbability[7][3] = 0.993708f;
            winningProbability[7][4] = 0.958411f;
            winningProbability[7][5] = 0.859060f;
            winningProbability[7][6] = 0.684532f;
            winningProbability[7][7] = 0.473802f;
            winningProbability[7][8] = 0.281936f;
            winningProbability[7][9] = 0.145060f;
            winningProbability[7][10] = 0.065054f;
            winningProbability[7][11] = 0.025539f;
            winningProbability[7][12] = 0.008981f;

            // Down a column the values never fall as attackers grow: against eight defenders they
            // run 0.000017, 0.000666, 0.007958 and on up to 0.958663 at twelve attackers.
            winningProbability[8][1] = 1.000000f;
            winningProbability[8][2] = 0.999973f;
            winningProbability[8][3] = 0.998765f;
            winningProbability[8][4] = 0.988010f;
            winningProbability[8][5] = 0.944280f;
            winningProbability[8][6] = 0.840017f;
            winningProbability[8][7] = 0.672830f;
            winningProbability[8][8] = 0.475319f;
            winningProbability[8][9] = 0.294455f;
            winningProbability[8][10] = 0.159638f;
            winningProbability[8][11] = 0.076008f;
            winningProbability[8][12] = 0.032279f;

            winningProbability[9][1] = 1.000000f;
            winningProbability[9][2] = 0.999997f;
            winningProbability[9][3] = 0.999826f;
            winningProbability[9][4] = 0.997181f;
            winningProbability[9][5] = 0.981476f;
            winningProbability[9][6] = 0.930422f;
            winningProbability[9][7] = 0.823787f;
            winningProbability[9][8] = 0.663135f;
            winningProbability[9][9] = 0.476494f;
            winningProbability[9][10] = 0.304351f;
            winningProbability[9][11] = 0.172176f;
            winningProbability[9][12] = 0.087241f;

            winningProbability[10][1] = 1.000000f;
            winningProbability[10][2] = 0.999999f;
            winningProbability[10][3] = 0.999970f;
            winningProbability[10][4] = 0.999349f;
            winningProbability[10][5] = 0.994554f;
            winningProbability[10][6] = 0.973972f;
            winningProbability[10][7] = 0.917897f;
            winningProbability[10][8] = 0.809989f;
            winningProbability[10][9] = 0.654607f;
            winningProbability[10][10] = 0.477017f;
            winningProbability[10][11] = 0.312833f;
            winningProbability[10][12] = 0.183673f;

            winningProbability[11][1] = 1.000000f;
            winningProbability[11][2] = 1.000000f;
            winningProbability[11][3] = 0.999997f;
            winningProbability[11][4] = 0.999868f;
            winningProbability[11][5] = 0.998625f;
            winningProbability[11][6] = 0.991596f;
            winningProbability[11][7] = 0.966157f;
            winningProbability[11][8] = 0.905715f;
            winningProbability[11][9] = 0.798022f;
            winningProbability[11][10] = 0.647647f;
            winningProbability[11][11] = 0.477974f;
            winningProbability[11][12] = 0.320016f;

            winningProbability[12][1] = 1.000000f;
            winningProbability[12][2] = 1.000000f;
            winningProbability[12][3] = 1.000000f;
            winningProbability[12][4] = 0.999978f;
            winningProbability[12][5] = 0.999695f;
            winningProbability[12][6] = 0.997538f;
            winningProbability[12][7] = 0.987830f;
            winningProbability[12][8] = 0.958663f;
            winningProbability[12][9] = 0.894443f;
            winningProbability[12][10] = 0.786864f;
            winningProbability[12][11] = 0.641446f;
            // The entries with equal attacker and defender counts rise slowly from 0.452522 at two
            // to 0.479629 at twelve, and every one of them stays below one half.
            winningProbability[12][12] = 0.479629f;

            return winningProbability;
        }
    }
}
