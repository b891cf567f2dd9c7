using UnityEngine;

namespace Uno
{
// Utility class for input
// @brief Contains a set of utility functions we can use for handling input
    public static class InputUtility
    {
        // Converts from radial to rectangular space where values are contained by a circle
        public static void DiscToSquare(Vector2 disc, ref Vector2 square)
        {
            // Short circuit for issues with division by zero
            if (Mathf.Abs(disc.x) < Mathf.Epsilon || Mathf.Abs(disc.y) < Mathf.Epsilon)
            {
                // On an axis both mappings are the identity, so returning the input is also the
                // correct result.
                square = disc;
                return;
            }

            // The radius is kept, and the point is pushed out along its ray to the square's edge.
            float radius = disc.magnitude;

            if (Mathf.Abs(disc.x) >= Mathf.Abs(disc.y))
            {
                square.x = Mathf.Sign(disc.x) * radius;
                // Example: (0.6, 0.8) has radius 1. Because |y| > |x|, the other branch gives
                // (0.75, 1).
                square.y = Mathf.Sign(disc.x) * radius * disc.y / disc.x;
            }
            else /* (|disc.x| < |disc.y|) */
            {
                square.x = Mathf.Sign(disc.y) * radius * disc.x / disc.y;
                square.y = Mathf.Sign(disc.y) * radius;
            }
        }

        // Converts from rectangular to radial space where values are contained by square
        public static void SquareToDisc(Vector2 square, ref Vector2 disc)
        {
            // Short circuit for issues with division by zero
            if (Mathf.Abs(square.x) < Mathf.Epsilon || Mathf.Abs(square.y) < Mathf.Epsilon)
            {
                // On an axis the disc and the square agree, so nothing needs mapping.
                disc = square;
                return;
            }

            // Nonzero, because both components passed the epsilon check above.
            float factor = 1 / square.magnitude;

            float length;

            // Determines which section it belongs to: top/bot vs. left/right
            if (Mathf.Abs(square.x) > Mathf.Abs(square.y))
            {
                // |x| / magnitude. Multiplying by it shrinks the square's corners onto the circle.
                length = Mathf.Sign(square.x) * square.x * factor;
            }
            else /* (|square.x| <= |square.y|) */
            {
                length = Mathf.Sign(square.y) * square.y * factor;
            }

            // Example: (1, 1) has length 1/√2 ≈ 0.707, which gives about (0.707, 0.707), a point
            // on the unit circle.
            disc.x = square.x * length;
            disc.y = square.y * length;
        }
    }
} // End of namespace Uno
