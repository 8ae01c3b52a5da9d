/*
 * Integer number theory helpers: a greatest common divisor by Euclid's remainder loop, a least
 * common multiple built on it, a primality test by odd trial division, and a lazy prime
 * factorization.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

namespace ZALVOTRO.Mathematics;

public static class Algebra
{
    public static int GGT(int a, int b)
    {
        a = Math.Abs(a);
        b = Math.Abs(b);

        // Euclid's loop, e.g. (12, 18): a=18, b=12, then a=12, b=6, then a=6, b=0, so the result
        // is 6; GGT(0, 0) is 0.
        while (b != 0)
        {
            var temp = b;
            b = a % b;
            a = temp;
        }

        return a;
    }

    public static long KgV(int a, int b)
    {
        // Returning early for a zero operand also keeps GGT's result of 0 out of the divisor
        // below.
        if (a == 0 || b == 0) return 0;

        // Wir casten auf long, um Überlauf bei großen Zahlen zu vermeiden
        long la = Math.Abs((long)a);
        long lb = Math.Abs((long)b);

        // The result is never negative, e.g. (4, -6) gives 24 / 2 = 12.
        return (la * lb) / GGT(a, b);
    }


    public static bool IsPrime(int number)
    {
        if (number <= 1)
            return false;
        if (number == 2)
            return true;
        if (number % 2 == 0)
            return false;

        double sqrt = Math.Sqrt(number);
        // Only odd divisors up to the square root are tried, e.g. 25 fails at 3 and is rejected at
        // 5.
        for (int i = 3; i <= sqrt; i += 2)
            if (number % i == 0)
                return false;

        return true;
    }

    /// <summary>
    /// Yields factors in ascending order, e.g. 60 gives 2, 2, 3, 5; inputs below 2 yield nothing.
    /// </summary>
    public static IEnumerable<int> PrimeFactorize(int number)
    {
        while (number > 1 && number % 2 == 0)
        {
            yield return 2;
            number /= 2;
        }

        for (int i = 3; i * i <= number; i += 2)
        {
            while (number % i == 0)
            {
                yield return i;
                number /= i;
            }
        }

        // A remainder above 1 is a prime factor larger than every divisor tried, e.g. 14 gives 2
        // and then 7.
        if (number > 1)
            yield return number;
    }
}
