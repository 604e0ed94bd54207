/*
 * Marks the day the game is played on: the last play day, and the first one kept from the start.
 */
using System;
using System.Globalization;

namespace Pelnelin
{
    public static class DalDay
    {
        public static void Init() {
            string today = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            DalDataManager.SetString("last_day", today);
            DalDataManager.GetString("first_day", today);
        }
    }
}
