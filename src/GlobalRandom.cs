using System;

namespace WOWReborn
{
    /// <summary>
    /// Singelton Class for random numbers
    /// </summary>
    class GlobalRandom
    {
        /// <summary>
        /// Private constructor for singelton user
        /// </summary>
        private GlobalRandom()
        {
        }

        /// <summary>
        /// The instance is created eagerly, so all callers share one Random and do not get repeated
        /// seeds from several instances created in the same tick.
        /// </summary>
        static GlobalRandom instance = new GlobalRandom();

        /// <summary>
        /// Singelton
        /// </summary>
        public static GlobalRandom Get
        {
            get
            {
                return instance;
            }
        }
        private Random rand = new Random();

        /// <summary>
        /// Next
        /// </summary>
        public int Next()
        {
            return rand.Next();
        }

        /// <summary>
        /// Next
        /// </summary>
        public int Next(int maxValue)
        {
            // maxValue is exclusive, so Next(11) yields 0..10.
            return rand.Next(maxValue);
        }

        /// <summary>
        /// Next
        /// </summary>
        public int Next(int minValue, int maxValue)
        {
            return rand.Next(minValue, maxValue);
        }

        /// <summary>
        /// NextBytes
        /// </summary>
        public void NextBytes(byte[] buffer)
        {
            rand.NextBytes(buffer);
        }

        /// <summary>
        /// NextDouble
        /// </summary>
        public double NextDouble()
        {
            return rand.NextDouble();
        }

    }
}
