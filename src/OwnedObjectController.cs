using UnityEngine;

/// <summary>
/// Gives a world object an owner, a flag, a domain and a sight range. SetOwner ignores a repeat
/// owner and stores the new one. For flagged objects, it then creates the flag on first use,
/// recolours it, claims domain and visibility on the world map, and raises the ownership event. A
/// static object changes owner when another owner's object moves onto it.
/// </summary>
public class OwnedObjectController : GameObjectController
{
    private FlagController _flag;
    private Animator _flagAnimator;
    private PlayerController _owner;

    public virtual int GetVisibleDistance()
    {
        return 4;
    }

    public virtual float AdditionalFlagHeight()
    {
        return 0f;
    }

    protected virtual bool NeedFlag()
    {
        return true;
    }

    public override bool OnMovedOn(GameObjectController visitor)
    {
        // Only static objects are captured by being moved onto; others just return false.
        if (!IsStaticObject())
        {
            return false;
        }
        OwnedObjectController o = visitor ? visitor.GetComponent<OwnedObjectController>() : null;

        if (o && o.GetOwner() && o.GetOwner() != _owner)
        {
            SetOwner(o.GetOwner());
        }
        return false;
    }

    public virtual int GetDomainDistance()
    {
        return -1;
    }

    public virtual void SetOwner(PlayerController player)
    {
        if (player == _owner)
        {
            return;
        }
        PlayerController oldOwner = _owner;
        _owner = player;

        // Objects without a flag take the new owner but skip the flag, the map domain, visibility
        // and the ownership event.
        if (!NeedFlag())
        {
            return;
        }

        if (!_flag)
        {
            _flag = FlagController.Create(this);
        }       
        if (!_flagAnimator)
        {
            _flagAnimator = _flag.GetComponent<Animator>();
        }

        _flag.SetOwner(_owner);

        WorldHexagonController hex = Hex ? Hex.GetComponent<WorldHexagonController>() : null;
        WorldMapController map = hex ? hex.GetWorldMap() : null;
        // Domain and sight (4 hexes by default) are only applied when the object stands on a
        // world-map hex.
        if (map)
        {
            map.SetDomain(_owner, hex, GetDomainDistance());
            map.SetVisibility(_owner, hex, GetVisibleDistance(), true);
        }

        // oldOwner is null the first time the object is given an owner.
        EventController.OnOwnerShipChanged(this, oldOwner, _owner);
    }

    public PlayerController GetOwner()
    {
        return _owner;
    }

    public void AnimateFlag()
    {
        if (_flagAnimator)
        {
            _flagAnimator.SetTrigger("Action");
        }
    }
}
