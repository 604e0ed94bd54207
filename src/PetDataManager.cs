/*
 * Tracks collected pets as a dictionary from pet id to count, built lazily from two parallel
 * stored int lists. AddPet changes only the dictionary; SaveCollectedPets rewrites both lists from
 * it, and earnings are summed from each pet's income.
 */
using Pelnelin;
using System.Collections.Generic;
using UnityEngine;

[UnitySingleton(UnitySingletonAttribute.Type.LoadedFromResources, false, "PetDataManager")]
public class PetDataManager : UnitySingleton<PetDataManager> {
    [SerializeField]
    List<PetDataObject> petDataObjectList;

    const string PetIdsKey = "PetIds";
    const string PetNumbersKey = "PetNumbers";

    public static List<PetDataObject> PetDataObjects {
        get {
            return Instance.petDataObjectList;
        }
    }

    Dictionary<int, int> collectedPets;

    public static Dictionary<int, int> CollectedPets {
        get {
            if (Instance.collectedPets == null) {
                Instance.collectedPets = new Dictionary<int, int>();

                // Entry i of the id list pairs with entry i of the count list; a repeated id makes
                // Dictionary.Add throw.
                for (int i = 0; i < PetIds.Count; i++) {
                    Instance.collectedPets.Add(PetIds[i], PetNumbers[i]);
                }
            }

            return Instance.collectedPets;
        }
    }

    static List<int> PetIds {
        get {
            return DalDataManager.GetIntList(PetIdsKey);
        }
    }

    static List<int> PetNumbers {
        get {
            return DalDataManager.GetIntList(PetNumbersKey);
        }
    }

    public static int CalculateOneTapEarning() {
        int sum = 0;

        foreach (var data in CollectedPets) {
            var id = data.Key;
            var nPets = data.Value;

            var petData = GetPetData(id);
            // Two of a pet with income 2 plus one with income 5 gives 9.
            sum += petData.income * nPets;
        }

        return sum;
    }

    public static void SaveCollectedPets() {
        var collectedPets = CollectedPets;
        var petIds = PetIds;
        var petNumbers = PetNumbers;

        // Both lists are emptied and refilled in the dictionary's order, so their pairing is
        // rebuilt.
        petIds.Clear();
        petNumbers.Clear();

        foreach (var data in collectedPets) {
            petIds.Add(data.Key);
            petNumbers.Add(data.Value);
        }
    }

    public static bool AddPet(int petId) {
        if (CollectedPets.ContainsKey(petId)) {
            CollectedPets[petId]++;
            // Returns true only for the first pet of an id, false for a repeat.
            return false;
        } else {
            CollectedPets.Add(petId, 1);
            return true;
        }
    }

    public static PetDataObject GetPetData(int id) {
        // The int is cast to PetId and matched by linear search; an unknown id logs an error and
        // returns null.
        PetDataObject.PetId petid = (PetDataObject.PetId)id;

        for (int i = 0; i < Instance.petDataObjectList.Count; i++) {
            if (Instance.petDataObjectList[i].id == petid) {
                return Instance.petDataObjectList[i];
            }
        }

        Debug.LogError("No Pet Data Exist With Given Id: " + petid);

        return null;
    }
}
