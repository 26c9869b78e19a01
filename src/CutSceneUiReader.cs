/*
 * Builds a CutSceneUi from an XML node. Scene names, text id, text coordinates and the fade and
 * button flags come from attributes, with the optional ones gated by the attribute count. Child
 * nodes supply the text list, per-step positions and auto-continue times. After filling the
 * fields, it reruns the button and text setup and registers the component with CutSceneManager.
 */
using System.Xml;
using UnityEngine;

internal class CutSceneUiReader : ComponentXmlReader
{
    public CutSceneUiReader()
    {
    }

    public void ReadXml(XmlNode node, GameObject gameObject)
    {
        string cutsceneUiTypeName = typeof(CutSceneUi).Name;
        Assertion.Assert(node.Name.Equals(cutsceneUiTypeName), "Should be a node for "
            + cutsceneUiTypeName);

        // AddComponent runs CutSceneUi's Awake immediately, before any of the fields below are
        // assigned.
        CutSceneUi cutsceneUi = gameObject.AddComponent<CutSceneUi>();

        cutsceneUi.skipScene = node.Attributes.GetNamedItem(
            "skipScene").Value;
        cutsceneUi.nextScene = node.Attributes.GetNamedItem(
            "nextScene").Value;
        cutsceneUi.textId = node.Attributes.GetNamedItem(
            "textId").Value;
        int textXPosition = int.Parse(node.Attributes.GetNamedItem("textXPosition").Value);
        cutsceneUi.textXPosition = textXPosition;

        int textYPosition = int.Parse(node.Attributes.GetNamedItem("textYPosition").Value);
        cutsceneUi.textYPosition = textYPosition;

        bool fadeOutOnContinue = bool.Parse(node.Attributes.GetNamedItem(
            "fadeOutOnContinue").Value);
        cutsceneUi.fadeOutOnContinue = fadeOutOnContinue;

        bool useSkipContinueButton = bool.Parse(node.Attributes.GetNamedItem(
            "useSkipContinueButton").Value);
        cutsceneUi.useSkipContinueButton = useSkipContinueButton;

        // The optional attributes are gated by the total count, not by their names. The seven
        // required attributes plus loadAnimationSteps and continueTime make nine, and
        // hideSkipButton makes ten; with fewer, the component keeps its defaults.
        if (node.Attributes.Count >= 9)
        {

            bool loadAnimationSteps = bool.Parse(node.Attributes.GetNamedItem(
            "loadAnimationSteps").Value);
            cutsceneUi.loadAnimationSteps = loadAnimationSteps;


            // The invariant culture makes "1.5" parse the same under any locale.
            float continueTime = float.Parse(node.Attributes.GetNamedItem(
             "continueTime").Value, System.Globalization.CultureInfo.InvariantCulture);
            cutsceneUi.continueTime = continueTime;

            if (node.Attributes.Count >= 10)
            {
                bool hideSkipButton = bool.Parse(node.Attributes.GetNamedItem(
                    "hideSkipButton").Value);
                cutsceneUi.hideSkipButton = hideSkipButton;
            }
        }

        foreach (XmlNode subNode in node)
        {
            if (subNode.Name == "textList")
            {
                cutsceneUi.textList = ReadTextList(subNode);
            }

            if (subNode.Name == "positions")
            {
                cutsceneUi.positions = ReadPositions(subNode);
            }
            if (subNode.Name == "autoContinueTimer")
            {
                cutsceneUi.autoContinueTimer = ReadContinueTimers(subNode);
            }
        }
        // Rerun now that the flags and lists are set, because Awake ran with the defaults.
        cutsceneUi.PrepareButtonText();
        cutsceneUi.PrepareText();

        CutSceneManager.GetInstance()._cutsceneUI = cutsceneUi;
    }

    private System.Collections.Generic.List<string> ReadTextList(
        XmlNode node)
    {
        System.Collections.Generic.List<string> textList =
            new System.Collections.Generic.List<string>();

        foreach (XmlNode textNode in node)
        {
            // Each child must carry a text_id attribute; document order becomes step order.
            textList.Add(textNode.Attributes.GetNamedItem("text_id").Value);
        }
        return textList;
    }
    private System.Collections.Generic.List<Vector2> ReadPositions(
    XmlNode node)
    {
        System.Collections.Generic.List<Vector2> posList =
            new System.Collections.Generic.List<Vector2>();

        foreach (XmlNode posNode in node)
        {
            posList.Add(ReaderUtils.ParseVector2(posNode));
        }
        return posList;
    }

    private System.Collections.Generic.List<float> ReadContinueTimers(
    XmlNode node)
    {
        System.Collections.Generic.List<float> posList =
            new System.Collections.Generic.List<float>();

        foreach (XmlNode posNode in node)
        {
            // Each child's time attribute becomes one step's auto-continue time, in document
            // order.
            posList.Add(float.Parse(posNode.Attributes.GetNamedItem("time").Value, System.Globalization.CultureInfo.InvariantCulture));
        }
        return posList;
    }
}
