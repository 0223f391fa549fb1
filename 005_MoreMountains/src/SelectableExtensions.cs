/*
 * Extension methods on Unity UI Selectable that find the next usable neighbour in one direction of
 * its explicit navigation settings. Each public method starts a recursive walk along selectOnDown,
 * selectOnUp, selectOnLeft or selectOnRight, skipping neighbours that are not interactable, not
 * enabled or inactive in the hierarchy. The walk returns the first usable neighbour, the starting
 * Selectable itself when it has no neighbour in that direction, or null when the chain ends or
 * leads back to the start. All four directions use the same logic.
 */
using UnityEngine;
using UnityEngine.UI;

public static class SelectableExtensions {

        /// <summary>
        /// The start is passed as both the original and the current Selectable, with no previous
        /// step.
        /// </summary>
        public static Selectable GetActiveSelectableDown(this Selectable selectable)
        {
                return GetActiveSelectableDown(selectable, selectable, null);
        }
        public static Selectable GetActiveSelectableUp(this Selectable selectable)
        {
                return GetActiveSelectableUp(selectable, selectable, null);
        }
        public static Selectable GetActiveSelectableLeft(this Selectable selectable)
        {
                return GetActiveSelectableLeft(selectable, selectable, null);
        }
        public static Selectable GetActiveSelectableRight(this Selectable selectable)
        {
                return GetActiveSelectableRight(selectable, selectable, null);
        }
        /// <summary>
        /// Checks run in order: a self-link, then an unusable neighbour to skip, then a start with
        /// no neighbour, then a neighbour that is the start itself.
        /// </summary>
        static Selectable GetActiveSelectableDown(Selectable originalSelectable, Selectable selectable, Selectable previousIterationSelectable = null)
        {
                // Catches a Selectable whose neighbour is itself. Example: A leads to disabled B,
                // and B leads to B; the second recursive call gets B twice and returns null.
                if (selectable == previousIterationSelectable)
                {
                        return null;
                }

                // Recurses only when the neighbour exists, is unusable and is not the start, so a
                // usable neighbour or a loop back to the start ends the walk.
                if (selectable.navigation.selectOnDown != null &&
                    (
                        !selectable.navigation.selectOnDown.interactable ||
                        !selectable.navigation.selectOnDown.enabled ||
                        !selectable.navigation.selectOnDown.gameObject.activeInHierarchy
                    ) &&
                    !selectable.navigation.selectOnDown.Equals(originalSelectable))
                {
                        return GetActiveSelectableDown(originalSelectable, selectable.navigation.selectOnDown, selectable);
                }
                else if (originalSelectable.navigation.selectOnDown == null)
                {
                        // Only reachable on the first call with a start that has no neighbour in
                        // this direction, because deeper calls exist only when the start's
                        // neighbour is set.
                        return originalSelectable;
                }
                else if (selectable.navigation.selectOnDown != null && selectable.navigation.selectOnDown.Equals(originalSelectable))
                {
                        // Example: A leads to disabled B, and B leads back to A; the walk returns
                        // null rather than landing on A.
                        return null;
                }

                // Returns the usable neighbour, or null when the chain ended. Example: A leads to
                // disabled B, and B has no down neighbour; the second call gives null.
                return selectable.navigation.selectOnDown;
        }
        /// <summary>
        /// Same walk as GetActiveSelectableDown, along selectOnUp.
        /// </summary>
        static Selectable GetActiveSelectableUp(Selectable originalSelectable, Selectable selectable, Selectable previousIterationSelectable = null)
        {
                if (selectable == previousIterationSelectable)
                {
                        return null;
                }

                if (selectable.navigation.selectOnUp != null &&
                    (
                        !selectable.navigation.selectOnUp.interactable ||
                        !selectable.navigation.selectOnUp.enabled ||
                        !selectable.navigation.selectOnUp.gameObject.activeInHierarchy
                    ) &&
                    !selectable.navigation.selectOnUp.Equals(originalSelectable))
                {
                        return GetActiveSelectableUp(originalSelectable, selectable.navigation.selectOnUp, selectable);
                }
                else if (originalSelectable.navigation.selectOnUp == null)
                {
                        return originalSelectable;
                }
                else if (selectable.navigation.selectOnUp != null && selectable.navigation.selectOnUp.Equals(originalSelectable))
                {
                        return null;
                }

                return selectable.navigation.selectOnUp;
        }
        /// <summary>
        /// Same walk as GetActiveSelectableDown, along selectOnLeft.
        /// </summary>
        static Selectable GetActiveSelectableLeft(Selectable originalSelectable, Selectable selectable, Selectable previousIterationSelectable = null)
        {
                if (selectable == previousIterationSelectable)
                {
                        return null;
                }

                if (selectable.navigation.selectOnLeft != null &&
                    (
                        !selectable.navigation.selectOnLeft.interactable ||
                        !selectable.navigation.selectOnLeft.enabled ||
                        !selectable.navigation.selectOnLeft.gameObject.activeInHierarchy
                    ) &&
                    !selectable.navigation.selectOnLeft.Equals(originalSelectable))
                {
                        return GetActiveSelectableLeft(originalSelectable, selectable.navigation.selectOnLeft, selectable);
                }
                else if (originalSelectable.navigation.selectOnLeft == null)
                {
                        return originalSelectable;
                }
                else if (selectable.navigation.selectOnLeft != null && selectable.navigation.selectOnLeft.Equals(originalSelectable))
                {
                        return null;
                }

                return selectable.navigation.selectOnLeft;
        }
        /// <summary>
        /// Same walk as GetActiveSelectableDown, along selectOnRight.
        /// </summary>
        static Selectable GetActiveSelectableRight(Selectable originalSelectable, Selectable selectable, Selectable previousIterationSelectable = null)
        {
                if (selectable == previousIterationSelectable)
                {
                        return null;
                }

                if (selectable.navigation.selectOnRight != null &&
                    (
                        !selectable.navigation.selectOnRight.interactable ||
                        !selectable.navigation.selectOnRight.enabled ||
                        !selectable.navigation.selectOnRight.gameObject.activeInHierarchy
                    ) &&
                    !selectable.navigation.selectOnRight.Equals(originalSelectable))
                {
                        return GetActiveSelectableRight(originalSelectable, selectable.navigation.selectOnRight, selectable);
                }
                else if (originalSelectable.navigation.selectOnRight == null)
                {
                        return originalSelectable;
                }
                else if (selectable.navigation.selectOnRight != null && selectable.navigation.selectOnRight.Equals(originalSelectable))
                {
                        return null;
                }

                return selectable.navigation.selectOnRight;
        }
}
