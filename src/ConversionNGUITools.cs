/*
 * Forwards each call to the NGUITools method of the same name and signature, returning its result
 * unchanged. It adds no checks of its own, so all behaviour comes from NGUITools.
 */
using UnityEngine;

/// <summary>
/// NGUITools.cs
/// NGUIのアップデートで削られる関数のコンバート用
/// </summary>
public static class ConversionNGUITools
{

    public static GameObject AddChild( GameObject parent )
    {
        return NGUITools.AddChild( parent );
    }

    public static GameObject AddChild( GameObject parent, GameObject prefab )
    {
        return NGUITools.AddChild( parent, prefab );
    }

    public static T AddChild<T>( GameObject parent ) where T : Component
    {
        return NGUITools.AddChild<T>( parent );
    }

    public static UISprite AddSprite( GameObject go, UIAtlas atlas, string spriteName )
    {
        return NGUITools.AddSprite( go, atlas, spriteName );
    }

    /// <summary>
    /// Whatever NGUITools.FindInParents returns for go, including null, is passed back as is.
    /// </summary>
    public static T FindInParents<T>( GameObject go ) where T : Component
    {
        return NGUITools.FindInParents<T>( go );
    }
}
