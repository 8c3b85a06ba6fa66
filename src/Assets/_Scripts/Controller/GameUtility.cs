/*
 * Sets a text mesh's text and commits it, so it shows.
 */
using UnityEngine;

public static class GameUtility
{
    public static void ChangeTextMesh(tk2dTextMesh textMesh, string text)
    {
        textMesh.text = text;
        textMesh.Commit();
    }
}
