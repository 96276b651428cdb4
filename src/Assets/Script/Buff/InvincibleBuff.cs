/*
 * Invincibility with a pulsing tint: Gotten finds the owner's MeshRenderer, switches its material
 * to the Spine fill shader and calls BecomeInvincible. Update swings the fill phase back and forth
 * and counts down through the base. Leave calls BecomeVincible and restores the plain Spine
 * shader.
 */
using UnityEngine;
using Spine.Unity;

public class InvincibleBuff : Buff
{
    /// <summary>
    /// Fill phase, kept between about 0.2 and 0.8; currentDelta gives its direction. Both are reset
    /// in Gotten, so a reapplied buff restarts the pulse.
    /// </summary>
    private float currentPhase = 0.6f;
    private float currentDelta = -1;

    MeshRenderer meshRenderer;

    public InvincibleBuff(HandleRepetitionPatterns _handleRepetitionPatterns, float _duration) : base(BuffTypes.Invincible, _handleRepetitionPatterns, _duration, 0)
    {
    }

    public override bool Gotten(AttackableObject _owner)
    {
        currentDelta = -1;
        currentPhase = 0.6f;

        bool result = base.Gotten(_owner);

        // A Plane's renderer sits on its SkeletonAnimation; other owners carry it themselves.
        if(_owner is Plane)
        {
            meshRenderer = ((Plane)_owner).SkeletonAnimation.GetComponent<MeshRenderer>();
        }
        else
        {
            meshRenderer = Owner.GetComponent<MeshRenderer>();
        }
        
        if(meshRenderer == null)
        {
            Debug.LogError("找不到对象的 MeshRenderer 组件, gameObject.name = " + Owner.gameObject.name);
            // Without a renderer the buff reports false and BecomeInvincible is never called,
            // although base.Gotten has already set the owner.
            return false;
        }

		// Renderer.material gives this renderer its own material instance, so other objects
		// sharing the material keep their look.
		meshRenderer.material.shader = Shader.Find("Spine/Skeleton Fill");
		meshRenderer.material.SetFloat("_FillPhase", currentPhase);
		meshRenderer.material.SetColor ("_FillColor", new Color (0.93f, 0.82f, 0.15f));

		Owner.BecomeInvincible();

        return result;
    }

    public override bool Update()
    {
        // Unscaled time keeps the pulse moving at 2 phase units per second even when
        // Time.timeScale is 0: from 0.6 it falls to 0.2 in 0.2 s, then rises to 0.8 in 0.3 s. The
        // phase may pass a bound by one frame's step before turning.
        currentPhase += currentDelta * Time.unscaledDeltaTime * 2f;

        if (currentDelta < 0 && currentPhase <= 0.2)
        {
            currentDelta = 1;
        }
        else
        {
            if (currentDelta > 0 && currentPhase >= 0.8)
            {
                currentDelta = -1;
            }
        }

		meshRenderer.material.shader = Shader.Find("Spine/Skeleton Fill");
		meshRenderer.material.SetFloat("_FillPhase", currentPhase);
		meshRenderer.material.SetColor ("_FillColor", new Color (0.93f, 0.82f, 0.15f));

        return base.Update();
    }

    public override void Leave()
    {
        Owner.BecomeVincible();

		meshRenderer.material.shader = Shader.Find("Spine/Skeleton");
    }
}
