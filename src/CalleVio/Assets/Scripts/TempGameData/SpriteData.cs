/*
 * Collects sprites at startup and answers lookups by name, asset type, block level or character
 * id, returning NoImageSprite when a lookup finds nothing. Awake loads every sprite under
 * "SkillIcons" into SkillIcons. It then loads every sprite under each ResourcePaths folder,
 * followed by CachedResources, into Data. GetSkillIcon checks the skill icons and then falls back
 * to GetData, which scans Data and then AssetSprites.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteData : Singleton<SpriteData>
{
    public Sprite NoImageSprite;
    public Sprite[] SkillIcons;
    public List<Sprite> Data = new List<Sprite>();
    public Sprite[] BlockSprites = new Sprite[10];
    public string[] ResourcePaths;
    public Sprite[] CachedResources;
    public AssetTypeSprite[] AssetSprites;//리로드  할때만 변경할 것

    private void Awake()
    {
        if (FindObjectOfType<SpriteData>() != null)
        {
            if (FindObjectOfType<SpriteData>().gameObject.GetInstanceID() != gameObject.GetInstanceID())
            {
                Destroy(this.gameObject);
            }
        }
        SkillIcons = Resources.LoadAll<Sprite>("SkillIcons");

        for (int i = 0; i < ResourcePaths.Length; i++)
        {
            Sprite[] spritesInResource = Resources.LoadAll<Sprite>(ResourcePaths[i]);
            for (int j = 0; j < spritesInResource.Length; j++)
            {
                // Sprites keep folder order, and GetData returns the first name match, so earlier
                // folders win over later ones and over CachedResources.
                Data.Add(spritesInResource[j]);
            }
        }

        for (int i = 0; i < CachedResources.Length; i++)
        {
            Data.Add(CachedResources[i]);
        }

        print("SpriteData Loaded : "+Data.Count + " sprites");
    }

    public Sprite GetSkillIcon(string name)
    {
        for (int i = 0; i < SkillIcons.Length; i++)
        {
            if(SkillIcons[i].name == name)
            {
                return SkillIcons[i];
            }
        }
        return GetData(name);
    }

    public Sprite GetNoImage()
    {
        return NoImageSprite;
    }

    public Sprite GetData(string name)
    {
        for (int i = 0; i < Data.Count; i++)
        {
            if(Data[i].name == name)
            {
                return Data[i];
            }
        }

        // AssetSprites are only searched by name once nothing in Data matched.
        for (int i = 0; i < AssetSprites.Length; i++)
        {
            if(AssetSprites[i].sprite.name == name)
            {
                return AssetSprites[i].sprite;
            }
        }

        Debug.LogError("No Image 반환 : 요청한 파일명 - "+name);
        return NoImageSprite;
    }

    public Sprite GetAssetSpriteByType(AssetType type)
    {
        Sprite typeSprite = null;
        // The first entry with a matching type wins; with no match the warning is logged and
        // NoImageSprite is returned.
        foreach (var item in AssetSprites)
        {
            if(item.type == type)
            {
                typeSprite = item.sprite;
                break;
            }
        }

        if(typeSprite == null)
        {
            Debug.LogWarning(type.ToString() + "에 해당하는 자원 아이콘 스프라이트가 없습니다.");
            typeSprite = NoImageSprite;
        }

        return typeSprite;
    }

    public Sprite GetBlockSprite(int level)
    {
        // Any level at or past the array length, such as 10 with ten slots, gives NoImageSprite.
        if (level >= BlockSprites.Length) return NoImageSprite;
        
        return BlockSprites[level];
    }


    public Sprite GetCharacterImage(PlayableCharacter character,string look = "")
    {
        // The resource name is the lower-cased enum name plus "_" and look, or plus "_basic" when
        // look is empty.
        return Resources.Load<Sprite>(character.ToString().ToLower() + (look != string.Empty ? "_" + look : "_basic"));
    }

    public Sprite GetCharacterImage(string character_id, string look = "")
    {
        // For example id "Knight" with look "red" loads "knight_red", and with no look loads
        // "knight_basic".
        return Resources.Load<Sprite>(character_id.ToLower()+(look != string.Empty ? "_"+look: "_basic"));
    }

}
