using System;

namespace CSharpExpansion
{
    /// <summary>
    /// A normal distribution N(Mu, Sigma^2) whose cumulative probabilities are integrated
    /// numerically in n steps (Simpson's rule). Truncated(low, high) cuts it to [low, high] and
    /// renormalises, so GetPValue is then 0 at low and 1 at high.
    /// </summary>
    public class GaussianDistribution
    {
        public double Mu { get; private set; }
        public double Sigma { get; private set; }
        private readonly int n;
        private bool is_truncated = false;
        private double low;
        private double high;
        /// <summary>The integrals from Mu to low and from low to high, set by Truncated.</summary>
        private double at_low;
        private double mass;

        public GaussianDistribution(double mean, double std, int n)
        {
            Mu = mean;
            Sigma = std;
            this.n = n;
        }

        public void Truncated(double low, double high)
        {
            this.low = low;
            this.high = high;
            is_truncated = true;
            at_low = integralFromMu(low);
            mass = integralFromMu(high) - at_low;
        }

        private double density(double x)
        {
            double z = (x - Mu) / Sigma;
            return Math.Exp(-0.5 * z * z) / (Sigma * Math.Sqrt(2 * Math.PI));
        }

        /// <summary>The integral of the density from Mu to x in n steps (negative below Mu).</summary>
        private double integralFromMu(double x)
        {
            int steps = n % 2 == 0 ? n : n + 1;
            double h = (x - Mu) / steps;
            double sum = density(Mu) + density(x);
            for (int i = 1; i < steps; i++)
            {
                sum += (i % 2 == 1 ? 4 : 2) * density(Mu + i * h);
            }
            return sum * h / 3;
        }

        /// <summary>The cumulative probability P(X &lt;= x).</summary>
        public double GetPValue(double x)
        {
            if (!is_truncated)
            {
                return 0.5 + integralFromMu(x);
            }
            if (x <= low)
            {
                return 0;
            }
            if (x >= high)
            {
                return 1;
            }
            return (integralFromMu(x) - at_low) / mass;
        }
    }
}
