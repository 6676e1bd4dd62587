using System;

namespace Mech.Data
{
    public static class Formula
    {
        /// <summary>
        /// The value of a stat at a level: Min at level 1, Max at maxLevel; formula 1 grows in a straight line,
        /// formula 2 slowly at first (square of the progress).
        /// </summary>
        public static float Calculation(int formulaId, int level, int maxLevel, float max, float min)
        {
            if (maxLevel <= 1) return max;
            float progress = Math.Min(Math.Max((level - 1f) / (maxLevel - 1f), 0f), 1f);
            if (formulaId == 2) progress *= progress;
            return min + (max - min) * progress;
        }

        /// <summary>The power rating: damage per second over a whole magazine and its reload.</summary>
        public static int CalculationAttack(float damage, int maxAmmo, float fireRate, float reloadTime)
        {
            float cycle = maxAmmo * fireRate + reloadTime;
            return cycle <= 0 ? 0 : (int)Math.Round(damage * maxAmmo / cycle);
        }
    }
}
