/*
 * Holds an integer value and a selected flag on a UI button object, read and written through plain
 * getters and setters.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonData : MonoBehaviour
{
    public int data;
    public bool selected;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void SetSelect(bool sel)
    {
        selected = sel;
    }

    public bool IsSelected()
    {
        return selected;
    }

    public void SetData(int number)
    {
        data = number;   
    }

    public int GetData()
    {
        return data;
    }
}
