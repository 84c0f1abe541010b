/*
 * Recipe records link an item to an ingredient, the required amounts and the unlock conditions,
 * and are loaded from JSON. IsAvailable checks the unlock conditions against the player's current
 * data.
 */
using Boomlagoon.JSON;
using System;
using UnityEngine;

[Serializable]
public class RecipeData : DatabaseObject
{
    public string ItemId;
    public string IngrediantId;
    public int    RequiredIngrediantAmount;
    public int    RequiredKitchenToolsAmount;
    public int    RequiredArcanaStoneLevel;
    public string RequiredClearedStageId;
    
    /// <summary>
    /// Unlocked only when the player level is at least RequiredArcanaStoneLevel and either no stage
    /// is required or that stage is cleared; a required level of 5 with player level 4 gives false
    /// whatever the stage.
    /// </summary>
    public bool IsAvailable()
    {
        if(PlayerDataManager.Instance.playerData.Level >= RequiredArcanaStoneLevel)
        {
            if(RequiredClearedStageId.Equals(string.Empty) == true ||
               PlayerDataManager.Instance.IsStageCleared(RequiredClearedStageId) == true)
            {
                return true;
            }
        }
        return false;
    }
}

public class RecipeDatabase : GameDatabase<RecipeData, RecipeDatabase>
{
    protected override RecipeData MakeDataObject(JSONObject jsonObj)
    {
        // The recipe id is a JSON number stored as its text form, so the key is a string like the
        // other databases use.
        RecipeData Data = new RecipeData
        {
            DataID = jsonObj.GetNumber("RECIPE_ID").ToString(),
            ItemId = jsonObj.GetString("ITEM_ID"),
            IngrediantId = jsonObj.GetString("INGREDIANT_ID"),
            RequiredIngrediantAmount = (int)jsonObj.GetNumber("REQUIRED_INGREDIANT_AMOUNT"),
            RequiredKitchenToolsAmount = (int)jsonObj.GetNumber("REQUIRED_KITCHEN_TOOLS_AMOUNT"),
            RequiredArcanaStoneLevel = (int)jsonObj.GetNumber("REQUIRED_ARCANA_LEVEL_TO_UNLOCK"),
            RequiredClearedStageId = jsonObj.GetString("REQUIRED_CLEARED_STAGE_ID_TO_UNLOCK")
        };

        return Data;
    }
}
