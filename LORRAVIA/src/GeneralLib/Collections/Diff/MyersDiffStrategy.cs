using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace GeneralLib.Collections.Diff {
    class MyersDiffStrategy: IDiffStrategy {
        /// <summary>
        /// Greedy algorithm of the Myers' diff algorithm.
        /// </summary>
        public EditScript<T> FindDiff<T>(IList<T> list1, IList<T> list2) {
            // The edit graph has x running over list1 and y over list2. A diagonal k = x - y is
            // the net offset after deletions and insertions.
            int n = list1.Count;
            int m = list2.Count;
            // At most n + m edits are ever needed, so d never exceeds this.
            int max_d = n + m;

            int kToIndex(int k) {
                // Shifts k from the range [-max_d, max_d + 1] to a non-negative array index.
                return k + max_d;
            }
            EditScript<T> backtrace(List<int[]> history, int start_d) {
                // retrospectively assemble edit sequence from diff algo history

                EditScript<T> ret = new EditScript<T>(start_d);
                int x = n, y = m;
                for (int d = start_d; d >= 0; d--) {
                    int k = x - y;
                    // Repeats the forward step's choice, using the furthest x values saved before
                    // round d, to find which diagonal the last edit came from.
                    int prev_k = (d == -k
                        || (k != d && history[d][kToIndex(k - 1)] < history[d][kToIndex(k + 1)]))
                        ? k + 1 : k - 1;
                    int prev_x = history[d][kToIndex(prev_k)];
                    int prev_y = prev_x - prev_k;

                    while (x > prev_x && y > prev_y) {
                        ret.AddNoChange(x - 1, y - 1, list1[x - 1]);
                        x--;
                        y--;
                    }

                    if (d >= 1) {
                        if (x == prev_x) {
                            // An unchanged x means the step moved down, so it was an insertion
                            // from list2.
                            ret.AddInsertion(y - 1, list2[y - 1]);
                        } else {
                            ret.AddDeletion(x - 1, list1[x - 1]);
                        }
                    }

                    x = prev_x;
                    y = prev_y;
                }
                // Edits were gathered from the end backwards, so they are reversed into list
                // order.
                ret.Reverse();
                return ret;
            }

            // The length covers k + 1 up to max_d + 1.
            int v_len = 2 * max_d + 2;
            List<int[]> history = new List<int[]>(max_d + 1);
            int[] v = new int[v_len];
            // Seeds round 0 so that k = 0 starts at x = 0 through the down branch.
            v[kToIndex(1)] = 0;
            for (int d = 0; d <= max_d; d++) {
                // Keep track of the historical V's
                history.Add((int[])v.Clone());

                for (int k = -d; k <= d; k += 2) {
                    // Instead of the array we actually store in memory, we can imagine a definition
                    // of v that has infinitely wide arrays in both directions. We can make the x-coordinate
                    // of the vertices we land on as large as possible by deciding to move down before
                    // moving right whenever there is a choice, e.g.:

                    // -6-5-4-3-2-1 0 1 2 3 4 5 6 7 8 9 10 <-- k
                    //  #-#-#           1 2 3       3 2 1
                    //   /   \           \           /
                    //  1     0           3         2
                    //   \   /   0 1      \       2 1 0 1 2
                    //    #-#   #-#       #-      #-#-#-#-#
                    //                   /       /         \
                    //                  1       0 ...
                    //              0 1 2      #-#-#
                    //               #-#-#      2 1 0
                    //                          #-#-#
                    //                           /
                    //                          0
                    // <--- k = 2        k = -2 --->
                    // x marks how far we can get


                    int new_x;
                    if (d == -k || (k != d && v[kToIndex(k - 1)] < v[kToIndex(k + 1)])) {
                        new_x = v[kToIndex(k + 1)];
                    } else {
                        new_x = v[kToIndex(k - 1)] + 1;
                    }
                    int new_y = new_x - k;

                    // Follows the diagonal while elements match, since matches cost no edit.
                    // Equals is called on list1's element, so it must not be null.
                    while (new_x < n && new_y < m && list1[new_x].Equals(list2[new_y])) {
                        new_x++;
                        new_y++;
                    }

                    v[kToIndex(k)] = new_x;

                    if (new_x >= n && new_y >= m) {
                        return backtrace(history, d);
                    }
                }
            }
            // Reached only if no path were found within n + m edits.
            throw new InvalidOperationException();
        }
    }
}
