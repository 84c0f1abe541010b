/*
 * Defines a serializable dialogue command that pairs its raw text with a DialogueCommandType and a
 * list of string parameters.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;
using Sirenix.OdinInspector;
using UnityEngine.EventSystems;

[System.Serializable]
public struct DialogCommand
{
    public string command;
    public DialogueCommandType commandType;
    public List<string> parameter;

    public DialogCommand(string cmd, DialogueCommandType type,List<string> param)
    {
        command = cmd;
        parameter = param;
        commandType = type;
    }
}
