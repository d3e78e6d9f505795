// Stand-in for 2D Toolkit (tk2d): a sprite animation library that lists clips with frames and a
// frame rate, looked up by name. Nothing is drawn.
using System;
using UnityEngine;

public class tk2dSpriteAnimationFrame { }

public class tk2dSpriteAnimationClip
{
    public string name;
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
    public float fps = 30f;
}

public class tk2dSpriteAnimation : MonoBehaviour
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
    public tk2dSpriteAnimationClip GetClipByName(string _name) => Array.Find(clips, c => c.name == _name);
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public tk2dSpriteAnimation Library;
    public tk2dSpriteAnimationClip GetClipByName(string _name) => Library == null ? null : Library.GetClipByName(_name);
}
