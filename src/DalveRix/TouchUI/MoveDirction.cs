/*
 * Declares the three directions a movement can take, including none.
 */
using SolbeVio.Tiers;
using DalveRix.MP3Enc;

namespace DalveRix.TouchUI {
    public enum MoveDirction { Forword, Back, None };
}
