using System;
using System.Collections.Generic;
using System.Linq;

namespace CSharpExpansion
{
    /// <summary>
    /// A list of numbers (T is float or double) in one of two forms:
    /// new NumList&lt;T&gt;(n) is a window of n zeros whose Add pushes a value in at the end and
    /// drops the oldest, so its length stays n; new NumList&lt;T&gt;(values) holds the given values
    /// (null: none) and Add appends without bound.
    /// </summary>
    public class NumList<T> where T : struct, IComparable<T>
    {
        private readonly List<T> values;
        private readonly bool is_window;

        public NumList(int n)
        {
            values = Enumerable.Repeat(default(T), n).ToList();
            is_window = true;
        }

        public NumList(IEnumerable<T> values)
        {
            this.values = values == null ? new List<T>() : new List<T>(values);
            is_window = false;
        }

        public T this[int index]
        {
            get { return values[index]; }
            set { values[index] = value; }
        }

        public int Length()
        {
            return values.Count;
        }

        public void Add(T value)
        {
            values.Add(value);
            if (is_window)
            {
                values.RemoveAt(0);
            }
        }

        private IEnumerable<double> doubles()
        {
            return values.Select(value => Convert.ToDouble(value));
        }

        /// <summary>The mean rounded to the given number of decimals (NaN when empty).</summary>
        public double Mean(int decimals)
        {
            return Math.Round(values.Count == 0 ? double.NaN : doubles().Average(), decimals);
        }

        /// <summary>The population standard deviation rounded to the given number of decimals.</summary>
        public double Std(int decimals)
        {
            if (values.Count == 0)
            {
                return double.NaN;
            }
            double mean = doubles().Average();
            double variance = doubles().Select(value => (value - mean) * (value - mean)).Average();
            return Math.Round(Math.Sqrt(variance), decimals);
        }

        /// <summary>The index and value of the largest element (the first one on ties).</summary>
        public (int, T) GetMaxValueIndex()
        {
            int max_index = 0;
            for (int i = 1; i < values.Count; i++)
            {
                if (values[i].CompareTo(values[max_index]) > 0)
                {
                    max_index = i;
                }
            }
            return (max_index, values[max_index]);
        }

        /// <summary>Element-wise difference, as a list-form NumList.</summary>
        public static NumList<T> operator -(NumList<T> left, NumList<T> right)
        {
            NumList<T> result = new NumList<T>(null);
            for (int i = 0; i < left.Length(); i++)
            {
                double difference = Convert.ToDouble(left[i]) - Convert.ToDouble(right[i]);
                result.Add((T)Convert.ChangeType(difference, typeof(T)));
            }
            return result;
        }

        /// <summary>"[0.1235, 0.5000]" with each value to decimal_place decimals.</summary>
        public string ToString(int decimal_place)
        {
            string format = "F" + decimal_place;
            return "[" + string.Join(", ", values.Select(value => Convert.ToDouble(value).ToString(format))) + "]";
        }
    }
}
