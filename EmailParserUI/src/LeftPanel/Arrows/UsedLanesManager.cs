/*
 * Keeps a record of every arrow's vertical span and its lane, and hands out a lane for each new
 * arrow. GetLane first tries to share a lane with arrows at the same point: the same start point
 * for most links, or the same end point for links between filters. If no lane can be shared, it
 * takes the lowest lane free of overlaps. Every assignment is recorded, so results depend on the
 * order of calls.
 */
using System.Collections.Generic;
using System.Linq;

namespace EmailParserUI.LeftPanel.Arrows {
    public class UsedLanesManager {
        /// <summary>
        /// Never cleared, so spans from earlier calls keep blocking lanes.
        /// </summary>
        List<LanePart> used_lanes = new List<LanePart>();

        public UsedLanesManager() {
        }

        /// <summary>
        /// Returns a lane index from 0 up. The span is recorded even when the lane is shared.
        /// </summary>
        public int GetLane(double start_y, double end_y, InternalServices.LinkType link_type) {
            int lane_to_use;

            if (link_type == InternalServices.LinkType.BetweenFilters) {
                lane_to_use = FindLaneToShare2(end_y);
                if (lane_to_use >= 0 && IsCollidingWith(start_y, end_y, lane_to_use, used_lanes.Where(u => u.end_position != end_y).ToList())) {
                    lane_to_use = -1;
                }
            }
            else {
                lane_to_use = FindLaneToShare(start_y, end_y);
            }

            if (lane_to_use < 0) {
                lane_to_use = FindLaneNotShared(start_y, end_y);
            }

            used_lanes.Add(new LanePart(start_y, end_y, lane_to_use));
            return lane_to_use;
        }

        /// <summary>
        /// Tries lanes 0, 1, 2 and so on, checking at most 20 lanes.
        /// </summary>
        int FindLaneNotShared(double start_position, double end_position) {
            int lane = -1;
            do {
                lane++; //Start at zero

                if (!IsCollidingWith(start_position, end_position, lane, used_lanes)) {
                    break;
                }
            } while (lane < 20);

            return lane;
        }

        /// <summary>
        /// Two spans collide when they are on the same lane and their ranges overlap. Touching
        /// endpoints count as a collision: 10–30 and 30–50 on lane 0 collide.
        /// </summary>
        bool IsCollidingWith(double start_position, double end_position, int lane, List<LanePart> lane_set) {
            foreach (var s in lane_set) {
                //If lane is going down on same lane as another, and start_position is colliding with another
                if (lane == s.lane && start_position >= s.start_position && start_position <= s.end_position) {
                    return true;
                }

                //If lane is going down on same lane as another, and end_position is colliding with another
                if (lane == s.lane && end_position >= s.start_position && end_position <= s.end_position) {
                    return true;
                }

                if (lane == s.lane && s.start_position > start_position && s.start_position < end_position) {
                    return true;
                }

                if (lane == s.lane && s.end_position > start_position && s.end_position < end_position) {
                    return true;
                }
            }
            return false;
        }

        int FindLaneToShare(double start_position, double end_position) {
            // Start points are matched by exact double equality, so points must be computed
            // identically to match.
            var first_lanes = used_lanes.Where(u => u.start_position == start_position).ToList();
            var second_lanes = used_lanes.Where(u => u.start_position != start_position).ToList();

            foreach (var first in first_lanes) {
                // A lane is shared only if the existing arrow and the new span both stay clear of
                // every arrow with a different start point on that lane.
                if (!IsCollidingWith(first.start_position, first.end_position, first.lane, second_lanes)) {
                    if (!IsCollidingWith(start_position, end_position, first.lane, second_lanes)) {
                        return first.lane;
                    }
                }
            }
            return -1; //Cannot fing lane to share with
        }

        int FindLaneToShare2(double end_position) {
            var first_lanes = used_lanes.Where(u => u.end_position == end_position).ToList();
            var second_lanes = used_lanes.Where(u => u.end_position != end_position).ToList();

            foreach (var first in first_lanes) {
                // Unlike FindLaneToShare, only the existing arrow is tested here. The new span is
                // checked against the other arrows by GetLane.
                if (!IsCollidingWith(first.start_position, first.end_position, first.lane, second_lanes)) {
                    return first.lane;
                }
            }
            return -1; //Cannot fing lane to share with
        }

        /// <summary>
        /// One recorded span and the lane it was given.
        /// </summary>
        class LanePart {
            public int lane;
            public double start_position;
            public double end_position;

            public LanePart(double start_position, double end_position, int lane) {
                this.start_position = start_position;
                this.end_position = end_position;
                this.lane = lane;
            }
        }
    }
}
