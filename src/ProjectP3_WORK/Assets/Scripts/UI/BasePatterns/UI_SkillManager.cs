/*
 * Shows the three skills of one puzzle magic type at a time and cycles through the types with the
 * prev and next buttons. SetupSkillByMagicType picks the inspector-assigned id array for the type
 * and passes one id to each UI_SkillItem. It also lights only the magic circle whose index equals
 * the type's integer value and loads the type's translated name and description.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_SkillManager : MonoBehaviour
{
    public Button PreButton;
    public Button NextButton;
    public TextMeshProUGUI MagicTypeNameText;
    public TextMeshProUGUI MagicTypeDescText;
    public ParticleSystem[] MagicCircleParticles;
    public Image[] MagicCircleBG;

    public UI_SkillItem[] SkillItems;

    //각 타입 스킬에 해당하는 에셋 리파런스 참조
    public int[] DestroyTypeSkillIdArr;
    public int[] DestinyTypeSkillIdArr;
    public int[] AlterationTypeSkillIdArr;
    private PuzzleMagicType currentMagicType;

    void Awake()
    {
        for (var i = 0; i < MagicCircleBG.Length; i++)
        {
            MagicCircleBG[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Casts the int directly to PuzzleMagicType and forwards it.
    /// </summary>
    public void SetupSkillByMagicType(int _typeNumber)
    {
        SetupSkillByMagicType((PuzzleMagicType) _typeNumber);
    }

    public void SetupSkillByMagicType(PuzzleMagicType _type)
    {
        currentMagicType = _type;
        var skillRef = new int[3];
        switch (currentMagicType)
        {
            case PuzzleMagicType.DESTROY:
                skillRef = DestroyTypeSkillIdArr;
                break;
            case PuzzleMagicType.DESTINY:
                skillRef = DestinyTypeSkillIdArr;
                break;
            case PuzzleMagicType.ALTERATION:
                skillRef = AlterationTypeSkillIdArr;
                break;
        }

        // The same i indexes SkillItems, MagicCircleBG, MagicCircleParticles and the id array, so
        // each needs at least as many entries as SkillItems.
        for (var i = 0; i < SkillItems.Length; i++)
        {
            MagicCircleBG[i].gameObject.SetActive(i == (int)currentMagicType);
            MagicCircleParticles[i].gameObject.SetActive(i == (int)currentMagicType);
            SkillItems[i].SetSkillInfo(skillRef[i]);
        }
        
        MagicTypeNameText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText("TEXT_NAME_MAGICS_" + currentMagicType.ToString());
        MagicTypeDescText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText("TEXT_DESC_MAGICS_" + currentMagicType.ToString());
    }

    public void OnPrevClick()
    {
        // Mathf.Repeat wraps the value so the cast gives 0, 1 or 2, e.g. 0 minus 1 becomes 2;
        // DOComplete ends any running punch first so repeated clicks don't stack the scale.
        SetupSkillByMagicType((PuzzleMagicType)((int)Mathf.Repeat((float)currentMagicType-1, 3)));
        PreButton.transform.DOComplete();
        PreButton.transform.DOPunchScale(Vector3.one*0.5f, 0.2f,10, 1);
    }
    
    public void OnNextClick()
    {
        // Going forward from 2 gives 3, which wraps back to 0.
        SetupSkillByMagicType((PuzzleMagicType)((int)Mathf.Repeat((float)currentMagicType+1, 3)));
        NextButton.transform.DOComplete();
        NextButton.transform.DOPunchScale(Vector3.one*0.5f, 0.2f,10, 1);
    }
}
