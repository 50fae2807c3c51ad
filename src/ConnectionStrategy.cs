/*
 * Searches for a chain of attacks that joins two of a player's separate area groups into one.
 * ConnectionStrategy pairs each group with each other group and creates a
 * ConnectionStrategySearcher for every pair of their areas that border another owner. All
 * searchers then advance together, one attack per level, up to the search depth. Each searcher
 * grows branches breadth-first, drops a branch once its cumulative win probability falls below the
 * threshold, and keeps the states where the two areas end up in one group. The plans found are
 * narrowed to those with the largest resulting group, then to the most probable, whose action
 * sequence is returned.
 */
using System.Collections.Generic;

namespace WarOfDice
{
    /// <summary>
    /// A search strategy for connecting two groups. Useful for addressing early game weakness.
    /// </summary>
    public class ConnectionStrategy
    {
        private Player player;
        private float successRateThreshold;

        /// <summary>
        /// Passing zero leaves searchDepth at its default of 7, because the full constructor only
        /// overrides the depth with a positive value.
        /// </summary>
        public ConnectionStrategy(Player player, float successRateThreshold) : this(player, successRateThreshold, 0) { }

        private int searchDepth = 7;

        public ConnectionStrategy(Player player, float successRateThreshold, int searchDepth) {
            this.player = player;
            this.successRateThreshold = successRateThreshold;
            if (searchDepth > 0) {
                this.searchDepth = searchDepth;
            }
        }

        /// <summary>
        /// Returns the actions of the chosen plan, or null when the player has fewer than two
        /// groups or when no plan survives the threshold and depth limits.
        /// </summary>
        public List<AttackAction> generatePlan(SearchAIState initialState) {
            var groups = initialState.getPlayerAreaGroups(player);
            if (groups.Count < 2) {
                return null;
            }
            // Ordered pairs are searched, so each pair of groups is tried in both directions;
            // three groups give six planConnection calls.
            List<int> groupIds = new List<int>(groups.Keys);
            List<ConnectionPlan> allPlans = new List<ConnectionPlan>();
            for (int i = 0; i < groupIds.Count; i++) {
                for (int j = 0; j < groupIds.Count; j++) {
                    if (i == j) {
                        continue;
                    }
                    var plans = planConnection(groups[groupIds[i]], groups[groupIds[j]], initialState);
                    allPlans.AddRange(plans);
                }
            }
            // Group size comes before probability: a 0.4 plan that ends in a group of 9 areas
            // beats a 0.9 plan that ends in a group of 8.
            var bestPlan = findPlanWithHighestProbability(findPlansWithBestOutcome(allPlans));

            if (bestPlan != null) {
                return bestPlan.targetState.getActionSequence();
            }

            return null;
        }

        /// <summary>
        /// Works in two passes: the first finds the largest biggestGroupSize and the second keeps
        /// every plan that matches it, so tied plans all survive; an empty input gives an empty
        /// list.
        /// </summary>
        private List<ConnectionPlan> findPlansWithBestOutcome(List<ConnectionPlan> plans) {
            int biggestGroupSize = 0;
            foreach (ConnectionPlan plan in plans) {
                if (plan.biggestGroupSize > biggestGroupSize) {
                    biggestGroupSize = plan.biggestGroupSize;
                }
            }
            List<ConnectionPlan> result = new List<ConnectionPlan>();
            foreach (ConnectionPlan plan in plans) {
                if (plan.biggestGroupSize == biggestGroupSize) {
                    result.Add(plan);
                }
            }
            return result;
        }

        /// <summary>
        /// The running best starts at 0 and the comparison is strict, so a plan with probability 0
        /// is never chosen, equal probabilities keep the first in list order, and an empty list
        /// yields null.
        /// </summary>
        private ConnectionPlan findPlanWithHighestProbability(List<ConnectionPlan> plans) {
            float highestProb = 0f;
            ConnectionPlan bestPlan = null;
            foreach (var plan in plans) {
                if (plan.probability > highestProb) {
                    highestProb = plan.probability;
                    bestPlan = plan;
                }
            }
            return bestPlan;
        }

        private List<ConnectionPlan> planConnection(HashSet<Area> fromAreas, HashSet<Area> targetAreas, SearchAIState initialState) {
            List<ConnectionStrategySearcher> searchers = new List<ConnectionStrategySearcher>();
            foreach (Area fromArea in fromAreas) {
                // An area whose neighbours all share its owner is skipped on either side, so
                // searchers are only built between areas that border another owner.
                if (surroundedByFriendly(initialState, fromArea)) {
                    continue;
                }
                foreach (Area targetArea in targetAreas) {
                    if (surroundedByFriendly(initialState, targetArea)) {
                        continue;
                    }

                    var searcher = new ConnectionStrategySearcher(player, fromArea, targetArea, initialState, successRateThreshold);
                    searchers.Add(searcher);
                }
            }
            for (int i = 0; i < searchDepth; i++) {
                bool hasChange = false;
                foreach (var searcher in searchers) {
                    // The non-short-circuit |= advances every searcher on every pass; with || the
                    // searchers after the first one reporting leaves would not be expanded.
                    hasChange |= searcher.nextLevel();
                }
                if (!hasChange) {
                    break;
                }
            }
            List<ConnectionPlan> plans = new List<ConnectionPlan>();
            foreach (var searcher in searchers) {
                plans.AddRange(searcher.getPlans());
            }

            return plans;
        }

        /// <summary>
        /// The state is passed as a GameStateTracker for the ownership check; an area with no
        /// neighbours also counts as surrounded, because the loop finds nothing to reject.
        /// </summary>
        private bool surroundedByFriendly(GameStateTracker gameStateTracker, Area area) {
            foreach (Area neighbour in area.getNeighbours()) {
                if (!gameStateTracker.sameOwner(area, neighbour)) {
                    return false;
                }
            }
            return true;
        }
    }

    public class ConnectionStrategySearcher
    {
        public Area fromArea;
        public Area targetArea;
        public SearchAIState initialState;
        private float successRateThreshold;

        /// <summary>
        /// States in which fromArea and targetArea share a group; they are final and are never
        /// expanded.
        /// </summary>
        private List<SearchAIState> successStates;

        private List<SearchAIState> searchLeafStates;

        private Player player;

        /// <summary>
        /// Throws if the two areas are already neighbours or if the player does not own fromArea in
        /// the initial state.
        /// </summary>
        public ConnectionStrategySearcher(Player player, Area fromArea, Area targetArea, SearchAIState initialState, float successRateThreshold) {
            if (fromArea.getNeighbours().Contains(targetArea)) {
                throw new System.Exception("fromArea.getNeighbours().Contains(targetArea)");
            }
            if (!initialState.playerOwnsArea(player, fromArea)) {
                throw new System.Exception("!player.Equals(initialState.areaOwnership[fromArea])");
            }
            this.player = player;
            this.fromArea = fromArea;
            this.targetArea = targetArea;
            this.initialState = initialState;
            this.successRateThreshold = successRateThreshold;
            successStates = new List<SearchAIState>();
            searchLeafStates = new List<SearchAIState>();
            searchLeafStates.Add(initialState);
        }

        public bool nextLevel() {
            if (searchLeafStates.Count == 0) {
                return false;
            }
            List<SearchAIState> newLeafStates = new List<SearchAIState>();
            foreach (SearchAIState leafState in searchLeafStates) {
                // The root state attacks from fromArea, and each later state attacks from the area
                // its last attack captured, so every plan is a single chain of conquests.
                Area attackFromArea = leafState.transitionAction == null ? fromArea : leafState.transitionAction.targetArea;
                List<AttackAction> validActions = leafState.getValidAttackActions(player, attackFromArea);
                foreach (AttackAction attackAction in validActions) {
                    float winningProb = attackAction.getAttackerWinProb(leafState);
                    // Prunes on cumulative probability: with existingProbability 0.8 and
                    // winningProb 0.7 the branch is worth 0.56, so it is dropped under a threshold
                    // of 0.6.
                    if (leafState.existingProbability * winningProb < successRateThreshold) {
                        continue;
                    }
                    SearchAIState childState = leafState.attackerWins(attackAction, winningProb);
                    // A connecting state is recorded and not searched further, so each plan ends
                    // at the first attack that joins the two areas.
                    if (childState.inSameGroup(fromArea, targetArea)) {
                        successStates.Add(childState);
                    }
                    else {
                        newLeafStates.Add(childState);
                    }
                }
            }
            searchLeafStates = newLeafStates;
            // The previous frontier is replaced wholesale; a false result tells planConnection
            // that this searcher has nothing left to expand.
            return searchLeafStates.Count != 0;
        }

        public List<ConnectionPlan> getPlans() {
            List<ConnectionPlan> validPlans = new List<ConnectionPlan>();
            foreach (SearchAIState successState in successStates) {
                ConnectionPlan plan = new ConnectionPlan(successState, player);
                validPlans.Add(plan);
            }
            return validPlans;
        }
    }
}
