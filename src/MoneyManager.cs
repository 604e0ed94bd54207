/*
 * Reads and writes the player's money under the "money" key, passing 225 as the fallback value.
 */
using Pelnelin;

public static class MoneyManager {
    
    public static long Money {
        get {
            return DalDataManager.GetLong("money", StartMoney);
        }
        set {
            DalDataManager.SetLong("money", value);
        }
    }

    const long StartMoney = 225;
}
