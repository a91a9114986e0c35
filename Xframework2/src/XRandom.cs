using System;

namespace Xframework2
{
    /// <summary>
    /// Random class
    /// </summary>
    public class XRandom
    {
        Random rand;


        /// <summary>
        /// Kept so Reset() can replay the same sequence and Seed can report it.
        /// </summary>
        int seed;
        /// <summary>
        /// Seed of the class, cannot be changed. You can create a new seed using ReSeed (int seed) method or reset the class without specifying a seed.
        /// </summary>
        public int Seed
        {
            get { return seed; }
        }

        /// <summary>
        /// Default Constructor 
        /// </summary>
        /// <param name="seed">cannot be changed after creation, create a new random class with a new seed to change it.</param>
        public XRandom(int seed)
        {
            this.seed = seed;
            rand = new Random(seed);
        }
        /// <summary>
        /// Alternate Constructor
        /// </summary>
        public XRandom()
        {
            // The seed is drawn from a clock-seeded Random so it can still be read back through
            // Seed.
            seed = new Random().Next();
            rand = new Random(seed);
        }
        /// <summary>
        /// Resets the class, continues where the class's seed initialized it
        /// </summary>
        public void Reset()
        {
            // A Random built with the same seed yields the same sequence, so this restarts from
            // the first value.
            rand = new Random(seed);
        }
        /// <summary>
        /// Resets the class with a new initial seed
        /// </summary>
        public void Reset(int seed)
        {
            this.seed = seed;
            rand = new Random(seed);
        }
        /// <summary>
        /// Get the next random int
        /// </summary>
        public int NextInt()
        {
            return rand.Next();
        }
        /// <summary>
        /// Range selected random int
        /// </summary>
        /// <param name="max">the max int that the method can return</param>
        /// <returns>int in the range 0 - max</returns>
        public int NextInt(int max)
        {
            // max is exclusive: NextInt(10) returns 0 to 9, NextInt(0) returns 0, and a negative
            // max throws ArgumentOutOfRangeException.
            return rand.Next(max);
        }
        /// <summary>
        /// Range selected random int
        /// </summary>
        /// <param name="min">the minimum number the method can return</param>
        /// <param name="max">the maximum number the method can return</param>
        /// <returns>a random int in the range X - Y</returns>
        public int NextInt(int min, int max)
        {
            // Random.Next throws when min > max, so min is returned instead; min == max also
            // returns min.
            if (min > max) return min;
            // max is exclusive: NextInt(2, 5) returns 2, 3 or 4.
            return rand.Next(min, max);
        }
        /// <summary>
        /// Get next random float, returns a float in the range 0.0f (inclusive) - 1.0f (exclusive)
        /// </summary>

        public float NextFloat()//returns a float in the range 0.0 - 1.0f
        {
            return (float)rand.NextDouble();
        }
        /// <summary>
        /// Get next range-selected random float
        /// </summary>
        /// <returns>Random float in the range 0.0f (inclusive) - max (exclusive)</returns>
        public float NextFloat(float max)
        {
            // e.g. max 10 gives a value in [0, 10).
            return max * NextFloat();
        }
        /// <summary>
        /// Get next range-selected random float
        /// </summary>
        /// <returns>Random float in the range X (inclusive) - Y (exclusive)</returns>
        public float NextFloat(float min, float max)
        {
            // e.g. min 2, max 5 gives 2 + 3 * [0, 1), a value in [2, 5).
            return min + (max - min) * NextFloat();
        }
        /// <summary>
        /// Unlike Reset(int), this leaves the stored seed unchanged, so Seed and a later Reset()
        /// still refer to the earlier seed.
        /// </summary>
        public void SetSeed(int seed)
        {
            rand = new Random(seed);
        }
    }
}
