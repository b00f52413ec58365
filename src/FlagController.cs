/*
 * Builds and refreshes the flag shown above an owned object. Create puts the flag prefab over the
 * parent's box collider and gives the cloth its own material. It then shows either a faction icon
 * or, for an army, a unit count of up to two digits. SetOwner repaints the cloth with the owner's
 * texture and plays the flag animation. Update redraws the count only when the army's real unit
 * count changes.
 */
using UnityEngine;

public class FlagController : MonoBehaviour
{
    public GameObject _flag;
    public SpriteRenderer _faction;
    public SpriteRenderer _number;
    public SpriteRenderer _number2;
    private Animator _animator;
    private Material _flagMaterial;
    private ArmyController _army;
    private int _lastUnitCount;

    public static FlagController Create(OwnedObjectController parent)
    {
        BoxCollider boxCollider = parent.GetComponentInChildren<BoxCollider>();

        GameObject flagObject = UnityHelper.CreatePrefab("worldMap/flagPrefab", parent.transform);
        flagObject.transform.localScale = new Vector3(1f, 1f, 1f);
        // Centred over the collider in x and z and raised from its bottom by the parent's extra
        // height. Without a collider, it sits at the parent's origin plus that height.
        flagObject.transform.localPosition = new Vector3(
            boxCollider ? boxCollider.center.x : 0f,
            (boxCollider ? boxCollider.bounds.min.y : 0f) + parent.AdditionalFlagHeight(),
            boxCollider ? boxCollider.center.z : 0f
        );

        FlagController flag = flagObject.GetComponent<FlagController>();

        flag._animator = flag.GetComponent<Animator>();

        MeshRenderer mesh = flag._flag.GetComponent<MeshRenderer>();
        // Each flag gets its own material copy, kept in a field so SetOwner can change this flag's
        // texture alone.
        flag._flagMaterial = new Material(mesh.material);
        mesh.material = flag._flagMaterial;

        flag._army = parent.GetComponent<ArmyController>();
        if (flag._army)
        {
            flag.UpdateArmyFlag();
        } else
        {
            flag.UpdateFactionFlag(parent.GetOwner());
        }

        return flag;
    }

    private void UpdateFactionFlag(PlayerController owner)
    {
        _number.gameObject.SetActive(false);
        _number2.gameObject.SetActive(false);
        _faction.gameObject.SetActive(true);
        _faction.sprite = Resources.Load("icons/factions/" + owner.GetFaction().GetName(), typeof(Sprite)) as Sprite;
    }

    private void UpdateArmyFlag()
    {
        _faction.gameObject.SetActive(false);
        _number.gameObject.SetActive(true);

        // Cached so that Update can spot a change without redrawing every frame.
        _lastUnitCount = _army.GetRealUnitsCount();

        // Example: 23 units give ten 2 and one 3, so the ones digit moves 0.08 right and the tens
        // digit shows. 7 units give ten 0, a centred ones digit and a hidden tens digit.
        int ten = _lastUnitCount / 10;
        int one = _lastUnitCount - ten * 10;

        _number.transform.localPosition = ten == 0 ? Vector3.zero : new Vector3(0.08f, 0f, 0f);
        _number.sprite = UnityHelper.LoadSprite("icons/numbers/" + one);
        _number2.gameObject.SetActive(ten > 0);
        _number2.sprite = UnityHelper.LoadSprite("icons/numbers/" + ten);
    }

    public void SetOwner(PlayerController owner)
    {
        _flagMaterial.SetTexture("_MainTex", owner.GetFlagTexture());
        // Armies keep the number display; other objects switch to the new owner's faction icon.
        if (!_army)
        {
            UpdateFactionFlag(owner);
        }
        _animator.SetTrigger("Action");
    }

    public void Update()
    {
        if (!_army)
        {
            return;
        }
        if (_lastUnitCount != _army.GetRealUnitsCount())
        {
            UpdateArmyFlag();
        }
    }
}
