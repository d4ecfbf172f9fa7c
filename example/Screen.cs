// The screen as a renderer would show it, read from the components: the scene's name, then each
// active text, field, button and card in drawing order, the big card while shown and the targeting
// line while drawn.
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Screen
{
    /// <summary>
    /// Program calls this every frame and prints the result only when it differs from the last one,
    /// so an unchanged scene must give the same string each time.
    /// </summary>
    public static string Render()
    {
        var text = new StringBuilder("== " + SceneManager.GetActiveScene().name + " ==\n");
        foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects()) Render(root.transform, text);
        return text.ToString();
    }

    static void Render(Transform t, StringBuilder text)
    {
        var go = t.gameObject;
        if (!go.activeSelf) return;
        var name = go.name;
        // A card is summed up in one line and its children are not walked, so its title, texts and
        // images are not listed a second time.
        if (go.GetComponent<CardDisplay>() is CardDisplay card)
        {
            text.Append(name + ": " + Card(card));
            // A local x scale above 1 is taken to mean the card is magnified.
            if (t.localScale.x > 1) text.Append(" (large)");
            text.Append('\n');
            return;
        }
        // Text is listed only while its component is enabled and its text is non-empty, so blank
        // labels such as an unset name add no line.
        if (go.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI label && label.enabled && !string.IsNullOrEmpty(label.text))
            text.Append(name + ": " + label.text + (label.color == Color.red ? " (red)" : "") + "\n");
        if (go.GetComponent<TMP_InputField>() is TMP_InputField field)
            text.Append(name + ": [" + field.text + "]\n");
        if (go.GetComponent<Button>() != null)
            text.Append("[" + name + "]\n");
        if (go.GetComponent<LineRenderer>() is LineRenderer line && line.enabled)
            text.Append(name + ": " + Over(line.GetPosition(0)) + " -> " + Over(line.GetPosition(1)) + "\n");
        for (int i = 0; i < t.childCount; i++) Render(t.GetChild(i), text);
    }

    static string Card(CardDisplay card)
    {
        if (card.CardBack.enabled) return "(card back)";
        var text = string.IsNullOrEmpty(card.TitleText.text) ? "(empty)" : card.TitleText.text;
        // Damage and health are shown only when both texts are enabled, e.g. " 2/3" after the
        // title.
        if (card.DamageText.enabled && card.HealthText.enabled) text += " " + card.DamageText.text + "/" + card.HealthText.text;
        if (!string.IsNullOrEmpty(card.EffectText.text)) text += " - " + card.EffectText.text;
        // A grey effect text is printed as disabled, even when the effect itself is empty.
        if (card.EffectText.color == Color.grey) text += " (disabled)";
        return text;
    }

    /// <summary>The card under a point of the line, or the board.</summary>
    static string Over(Vector3 point)
    {
        // Returns "board" when no active card's box contains the point.
        string over = "board";
        foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects())
            Over(root.transform, point, ref over);
        return over;
    }

    /// <summary>
    /// Later matches in the walk overwrite earlier ones, so a child or later sibling drawn over a
    /// card wins. The box is half of sizeDelta each way from the world position: a 120-wide card at
    /// x 160 covers 100 to 220.
    /// </summary>
    static void Over(Transform t, Vector3 point, ref string over)
    {
        if (!t.gameObject.activeSelf) return;
        var p = t.position;
        if (t.GetComponent<CardDisplay>() != null && System.Math.Abs(point.x - p.x) <= t.sizeDelta.x / 2 && System.Math.Abs(point.y - p.y) <= t.sizeDelta.y / 2)
            over = t.gameObject.name;
        for (int i = 0; i < t.childCount; i++) Over(t.GetChild(i), point, ref over);
    }
}
