/*
 * Checks rule helpers that need no running host. Each test calls one helper with literal inputs,
 * including values that are out of range, unreadable or missing. Node parses a literal into a real
 * element so that the XML readers see real nodes. One Timer is reused, first for a run that fires
 * and then for a run that is cancelled.
 */
using System;
using System.Xml;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CoreRulesTests
{
    [Fact]
    public void ClampChecksMaxFirst()
    {
        Assert.Equal(5, MathHelper.Clamp(9, 1, 5));
        Assert.Equal(1, MathHelper.Clamp(-3, 1, 5));
        Assert.Equal(3, MathHelper.Clamp(3, 1, 5));
        // With min above max, a value above max gives max.
        Assert.Equal(2, MathHelper.Clamp(7, 4, 2));
    }

    [Fact]
    public void MapSizeClassComesFromTheLargerSide()
    {
        // The class follows the larger side: 40x20 is judged by 40, and 10x80 is judged by 80,
        // whichever of width or height it is.
        Assert.Equal("M", new WorldMapSize(40, 20).getSize());
        Assert.Equal("S", new WorldMapSize(32, 32).getSize());
        Assert.Equal("XL", new WorldMapSize(10, 80).getSize());
        // A side of 81 gives "S" again, so past the largest class the result is not a plain rising
        // threshold.
        Assert.Equal("S", new WorldMapSize(81, 81).getSize());
        Assert.Equal(64, new WorldMapSize(WorldMapSize.Enum.L).getWidth());
    }

    [Fact]
    public void SelectionFlagContainsEveryBit()
    {
        // Contains holds when every bit of the argument is set in the receiver, so a union
        // contains its parts but PlayerOrEmpty lacks AliveUnit's bits.
        Assert.True(SelectionFlag.AliveOrEmpty.Contains(SelectionFlag.EnemyUnit));
        Assert.False(SelectionFlag.PlayerOrEmpty.Contains(SelectionFlag.AliveUnit));
        Assert.True(SelectionFlag.EmptyField.Contains(SelectionFlag.UnitOrEmpty));
    }

    [Fact]
    public void TimerCallsBackAfterItsIntervalAndCancelSkipsIt()
    {
        int calls = 0;
        Timer timer = new Timer();
        timer.StartTimer(() => calls++, 0.2f);
        timer.Update();
        Assert.True(timer.IsActive());
        // Five player-loop steps let the 0.2 interval pass, so the next Update fires the callback
        // once and reports full progress.
        PlayerLoop.Step(5);
        timer.Update();
        Assert.Equal(1, calls);
        Assert.Equal(1f, timer.GetProgress());

        timer.StartTimer(() => calls++, 0.2f);
        // Cancelling before the interval passes means the later Update fires nothing, and the
        // count stays at 1.
        timer.Cancel();
        PlayerLoop.Step(5);
        timer.Update();
        Assert.Equal(1, calls);
    }

    static XmlNode Node(string xml)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xml);
        return doc.DocumentElement;
    }

    [Fact]
    public void XmlReadersFallBackToTheirDefaults()
    {
        XmlNode node = Node("<a n='7' f='1.5' b='true' bad='x' v='(1,2,3)' c='RGBA(0.1,0.2,0.3,1)'>12</a>");
        // A readable attribute parses. The value 'x' falls back to 0, the int default, and a
        // missing attribute yields the given default of 4.
        Assert.Equal((7, 0, 4), (XmlHelper.GetAttrInt(node, "n"), XmlHelper.GetAttrInt(node, "bad"), XmlHelper.GetAttrInt(node, "none", 4)));
        Assert.Equal((1.5f, 2f), (XmlHelper.GetAttrFloat(node, "f"), XmlHelper.GetAttrFloat(node, "bad", 2f)));
        Assert.Equal((true, true), (XmlHelper.GetAttrBool(node, "b"), XmlHelper.GetAttrBool(node, "bad", true)));
        Assert.Equal(new Vector3(1, 2, 3), XmlHelper.GetAttrVector3(node, "v"));
        Assert.Equal(Vector3.zero, XmlHelper.GetAttrVector3(node, "none"));
        Assert.Equal(new Color(0.1f, 0.2f, 0.3f, 1f), XmlHelper.GetAttrColor(node, "c"));
        Assert.Equal(Color.black, XmlHelper.GetAttrColor(node, "none"));
        // With no attribute name the readers use the element's text, '12'; it is not 'true', so
        // the bool reads false.
        Assert.Equal((12, 12f, false), (XmlHelper.GetInt(node), XmlHelper.GetFloat(node), XmlHelper.GetBool(node)));
        Assert.Equal("d", XmlHelper.GetAttr(node.OwnerDocument.CreateComment("x"), "n", "d"));
        Assert.Equal("d", XmlHelper.GetAttr(node, "none", "d"));
    }

    [Fact]
    public void CoordinatesNeedBothNumbers()
    {
        int2? c = XmlHelper.GetCoordinates(Node("<a x='3' y='4'/>"));
        Assert.Equal((3, 4), (c.Value.x, c.Value.y));
        Assert.Null(XmlHelper.GetCoordinates(Node("<a x='3' y='z'/>")));
        Assert.Null(XmlHelper.GetCoordinates(null));
        Assert.Throws<NullReferenceException>(() => XmlHelper.GetCoordinates(Node("<a x='3'/>")));
    }
}
