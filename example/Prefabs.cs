// The prefabs the scenes and scripts load, as the game's Resources folder and prefab fields held
// them. Art and sound are blank placeholders: named objects, empty sprites and silent clips.
using DG.Tweening;
using UnityEngine;
using static Host;

/// <summary>
/// Builds the prefabs once per Start through Engine.Prefab, each with a builder that adds the
/// components, child anchors and colliders the game scripts read. Most are stored in Resources
/// under path names such as "Skin/DragonSkin_3" or "Hat/Crown", which the shop entries in Scenes
/// refer to. ARPet and Coin go into static fields instead, which Scenes hands to the AR controller
/// and the coin dropper. Host.Start calls Register before Scenes.Register and before the first
/// scene load.
/// </summary>
public static class Prefabs
{
    public static GameObject ARPet;
    public static GameObject Coin;

    public static void Register()
    {
        for (int i = 0; i < 3; i++)
        {
            // Three models, BornBaby_0 to BornBaby_2, each with only an Animator.
            Resources.Register("BornBaby/BornBaby_" + i, Engine.Prefab("BornBaby_" + i, go => go.AddComponent<Animator>()));
        }
        for (int i = 0; i < 6; i++)
        {
            // Six skins, DragonSkin_0 to DragonSkin_5, all built by Skin; the shop offers 3, 4 and
            // 5.
            Resources.Register("Skin/DragonSkin_" + i, Engine.Prefab("DragonSkin_" + i, Skin));
        }
        ARPet = Engine.Prefab("ARPet", Pet);
        for (int i = 0; i < 4; i++)
        {
            Resources.Register("Food/Food" + i, Engine.Prefab("Food" + i, Food));
            Resources.Register("Toy/Toy" + i, Engine.Prefab("Toy" + i, Toy));
        }
        for (int i = 1; i <= 5; i++)
        {
            // Target4 and Target5 hold two boxes each; Target1 to Target3 hold one.
            int count = i >= 4 ? 2 : 1;
            Resources.Register("Target/Target" + i, Engine.Prefab("Target" + i, go =>
            {
                for (int k = 0; k < count; k++)
                {
                    // Centres the boxes on x: with two boxes, k * 0.4 - 0.2 gives -0.2 and 0.2;
                    // with one box it gives 0.
                    Box("Target", go.transform, new Vector3(k * 0.4f - (count - 1) * 0.2f, 0, 0), new Vector3(0.3f, 0.3f, 0.1f), "Default");
                }
            }));
        }
        foreach (var hat in new[] { "Crown", "Glasses", "Cap" })
        {
            // The hats are empty named objects; their paths match the PathName of the shop's hat
            // entries.
            Resources.Register("Hat/" + hat, Engine.Prefab(hat, go => { }));
        }
        Coin = Engine.Prefab("Coin", CoinObject);
    }

    /// <summary>A pet model: what the player touches, dresses and trains.</summary>
    static void Skin(GameObject go)
    {
        var animator = go.AddComponent<Animator>();
        var dress = go.AddComponent<PetDressControl>();
        // These are the anchors that hats and glasses hang on; Host.Show lists the children of
        // each.
        dress.HatPos = Node("HatPos", go.transform, true, new Vector3(0, 0.58f, 0)).transform;
        dress.GlassPos = Node("GlassPos", go.transform, true, new Vector3(0, 0.47f, 0.12f)).transform;
        dress.IsHasGlassPos = true;
        var fire = Node<ParticleSystem>("Fire", go.transform);
        go.AddComponent<PetFire>().FireEffect = fire;
        go.AddComponent<RepeatStateMachine>();
        var controller = go.AddComponent<PlayerController>();
        controller.PlayerAni = animator;
        controller.ActionClips = new AudioClip[8];
        // The clips PetTouch1 to PetTouch8 fill indices 0 to 7.
        for (int i = 0; i < 8; i++) controller.ActionClips[i] = Clip("PetTouch" + (i + 1));
        var sounds = go.AddComponent<PetSoundCall>();
        sounds.Clips = new[] { Clip("PetRoar") };
        sounds.EffectClips = new[] { Clip("PetFireBreath") };
        sounds.Pars = new[] { fire };
        animator.AddEvent("EnterTouch", "PlayActionAudio", 0);
        animator.AddEvent("Fly", "PlayEffect", 0);
        // Four touchable parts on the Player layer, placed in the model's own space.
        Box("Head", go.transform, new Vector3(0, 0.45f, 0), new Vector3(0.25f, 0.2f, 0.25f), "Player");
        Box("Belly", go.transform, new Vector3(0, 0.22f, 0), new Vector3(0.3f, 0.24f, 0.3f), "Player");
        Box("LeftFeet", go.transform, new Vector3(-0.1f, 0.04f, 0.1f), new Vector3(0.1f, 0.08f, 0.1f), "Player");
        Box("RightFeet", go.transform, new Vector3(0.1f, 0.04f, 0.1f), new Vector3(0.1f, 0.08f, 0.1f), "Player");
    }

    /// <summary>The AR pet root: the model loads under "Parent" from the saved skin.</summary>
    static void Pet(GameObject go)
    {
        Node("FoodEndPos", go.transform, true, new Vector3(0, 0.3f, 0.1f));
        var toyEnd = Node("ToyEndPos", go.transform, true, new Vector3(0, 0.5f, 0.2f));
        Node<ParticleSystem>("ToyEffect", toyEnd.transform, false);
        // ReLoadPetObject sits on Parent, where the summary places the loaded skin model; the
        // Heart effect under it starts inactive.
        var parent = Node("Parent", go.transform);
        parent.AddComponent<ReLoadPetObject>();
        Node<ParticleSystem>("Heart", parent.transform, false);
    }

    static void Food(GameObject go)
    {
        var destroy = go.AddComponent<DestoryFood>();
        destroy.FoodObj = Node("FoodModel", go.transform);
        // The eat particle starts inactive beside the food model.
        destroy.DestoryParticle = Node<ParticleSystem>("EatParticle", go.transform, false).gameObject;
    }

    static void Toy(GameObject go)
    {
        // The ball's tween component starts disabled.
        Node<DOTweenAnimation>("Ball", go.transform).enabled = false;
        Node("Cirle", go.transform);
    }

    static void CoinObject(GameObject go)
    {
        // The tag, the Coins layer and the 0.15 box collider set below make a coin something the
        // player can touch.
        go.tag = "Coin";
        go.layer = LayerMask.NameToLayer("Coins");
        var coin = go.AddComponent<CoinController>();
        coin.coinCollider = go.AddComponent<BoxCollider>();
        coin.coinCollider.size = new Vector3(0.15f, 0.15f, 0.15f);
        coin.coinObj = Node("CoinModel", go.transform);
        coin.coinText = Node<TextMesh>("Value", coin.coinObj.transform);
        coin.TailParticle = Node("Tail", go.transform);
        coin.ClickParticle = Node("Sparkle", go.transform, false);
    }
}
