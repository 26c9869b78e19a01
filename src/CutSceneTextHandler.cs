/*
 * Shows the entries of a string list one at a time on the GMText attached to the same object,
 * advancing one entry per ShowText call. Entries prefixed with "LOC_" are looked up through
 * Language and get an anchor from the parallel anchor list.
 */
using System.Collections.Generic;
using UnityEngine;

public class CutSceneTextHandler : MonoBehaviour
{
    public List<string> _stringList;
    public List<TextAnchor> _stringAnchor;
    private int _currentTextIndex;
    private void Awake()
    {
        _currentTextIndex = 0;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ShowText()
    {
        // Once every entry has been shown, further calls do nothing and the index stays put.
        if (_currentTextIndex >= _stringList.Count)
        {
            return;
        }

        GMText textComponent = gameObject.GetComponent<GMText>();
        if (textComponent != null)
        {
            bool isLoc = false;
            string currentString = _stringList[_currentTextIndex];
            // The length must be over four, so a bare "LOC_" is shown literally and not looked up.
            if (currentString.Length > 4)
            {
                string textSubString = currentString;
                textSubString = textSubString.Substring(0, 4);
                if (textSubString == "LOC_")
                {
                    isLoc = true;
                    if (_stringAnchor != null && _stringAnchor.Count > _currentTextIndex)
                    {
                        textComponent.anchor = _stringAnchor[_currentTextIndex];
                    }
                    else
                    {
                        // Falls back to LowerLeft when no anchor is listed for this index; plain
                        // strings keep the anchor the text already has.
                        textComponent.anchor = TextAnchor.LowerLeft;
                    }

                    textComponent.SetText(Language.Get(_stringList[_currentTextIndex]));
                }
            }

            if (isLoc == false)
            {
                textComponent.SetText(_stringList[_currentTextIndex]);
            }
        }

        // Advances even without a GMText, so each call consumes one entry either way.
        _currentTextIndex++;
    }
}
