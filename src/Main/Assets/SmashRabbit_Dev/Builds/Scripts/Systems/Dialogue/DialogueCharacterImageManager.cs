/*
 * Places and switches between the dialogue portraits. Slot 0 holds the left character and slot 1
 * the right. SetCharacterCount shows and spaces them, and SetTalker brings the speaker forward
 * while pushing the others back. ClearAll and ShowAll slide every portrait out or in.
 */
using DG.Tweening;
using UnityEngine;

public class DialogueCharacterImageManager : MonoBehaviour
{
    public static int DialogueCharacterMaxCount = 2;

    public DialogueCharacterImage[] characterImages;

    private int preDisplayedId = -1;

    /// <summary>
    /// 싱글, 더블
    /// </summary>
    /// <param name="count"></param>
    public void SetCharacterCount(int count)
    {
        // Example: a count of 3 becomes 2 and -1 becomes 0; two portraits sit at -300 and 300, and
        // a single one is centred at 0.
        if (count > DialogueCharacterMaxCount)
            count = 2;

        if (count < 0)
            count = 0;

        // Portraits whose index is below count are shown and the rest hidden.
        for (int i = 0; i < characterImages.Length; i++)
        {
            characterImages[i].SetVisible(i < count);
        }
        if (count == 1)
            characterImages[0].SetPosition(0, false);
        if(count == 2)
        {
            characterImages[0].SetPosition(-300f, false);
            characterImages[1].SetPosition(300f, false);
        }
    }

    public void SetTalker(string _id)
    {
        bool foundId = false;
        foreach(DialogueCharacterImage characterImage in characterImages)
        {
            // Every portrait's data must be set before this runs; if several portraits share the
            // id, all of them are brought forward.
            if(characterImage.data.id == _id)
            {
                foundId = true;
                characterImage.SetAsLastSibling();
            }
            else
            {
                characterImage.SetAsFirstSibling();
            }
        }

        if(!foundId)
        {
            Debug.LogWarning("캐릭터를 찾지 못했습니다 : " + _id);
        }
    }

    public void SetCharacterImage(DialogCharacterImageData data)
    {
        // Left-side data always goes to slot 0 and right-side data to slot 1, and the sprite is
        // swapped without the slide.
        characterImages[data.positionLeft ? 0 : 1].ChangeCharacterImage(data,true);
    }

    private DialogueCharacterImage FindCharacter(string _id)
    {
        foreach (DialogueCharacterImage characterImage in characterImages)
        {
            if (characterImage.data.id == _id)
            {
                return characterImage;
            }
        }

        return null;
    }

    public DialogueCharacterImage GetCharacter(bool positionLeft)
    {
        return characterImages[positionLeft ? 0 : 1];
    }
    public void ClearAll(bool immediate = true)
    {
        foreach (DialogueCharacterImage characterImage in characterImages)
        {
            characterImage.Disappearing(immediate);
        }
    }

    public void ShowAll()
    {
        foreach (DialogueCharacterImage characterImage in characterImages)
        {
            characterImage.Appearing();
        }
    }
}
