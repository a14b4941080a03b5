/*
 * Holds a roulette point's two sprite renderers and its alpha. SetAlpha stores the new value and
 * applies it to the main sprite only, leaving the icon unchanged.
 */
using Game.XH;
using UnityEngine;

internal class RoulettePointData
{
    public float alpha;

    public SpriteRenderer spriteRender;
    public SpriteRenderer iconRender;

    public RoulettePointData(float alpha, SpriteRenderer spriteRender, SpriteRenderer iconRender)
    {
        this.alpha = alpha;
        this.spriteRender = spriteRender;
        this.iconRender = iconRender;
    }

    public void SetAlpha(float val)
    {
        this.alpha = val;
        XHTransform.SetSpriteAlpha(spriteRender, alpha);
    }
}
