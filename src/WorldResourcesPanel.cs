/*
 * Extends the resource panel with gold and mana income popups driven by Animator states named
 * Shown and Hidden. The show handlers fill a popup with the current player's income and show it.
 * After the base refresh, Update lets each popup hide itself six seconds after it was shown.
 * GoldIncome and ManaIncome find their texts by child path when the panel wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldResourcesPanel : ResourcesPanel {
    public GameObject _goldIncomeObject;
    public GameObject _manaIncomeObject;
    private GoldIncome _goldIncome;
    private ManaIncome _manaIncome;
    
    public override void Awake()
    {
        base.Awake();

        _goldIncome = new GoldIncome(_goldIncomeObject);
        _manaIncome = new ManaIncome(_manaIncomeObject);
    }

    public void OnShowGoldIncome()
    {
        _goldIncome.Set(_gui.CurrentPlayer());
        _goldIncome.Show();
    }

    public void OnShowManaIncome()
    {
        _manaIncome.Set(_gui.CurrentPlayer());
        _manaIncome.Show();
    }

    public override void Update()
    {
        base.Update();

        _goldIncome.Update();
        _manaIncome.Update();
    }

    private class Income {
        private Animator _animator;
        private float _startTime;
        private float _interval = 6.0f;

        public Income(GameObject income)
        {
            _animator = income.GetComponent<Animator>();
        }

        public void Show()
        {
            // The state is read only once, so when the popup is Shown this call hides it and then
            // returns, because that state is not Hidden. Repeated clicks therefore toggle the
            // popup, and during a transition neither branch acts.
            AnimatorStateInfo state = _animator.GetCurrentAnimatorStateInfo(0);
            if (state.IsName("Shown")) {
                Hide();
            }
            if (!state.IsName("Hidden")) {
                return;
            }
            _animator.SetTrigger("Show");
            _startTime = Time.time;
        }

        public void Hide()
        {
            if (!_animator.GetCurrentAnimatorStateInfo(0).IsName("Shown")) {
                return;
            }
            _animator.SetTrigger("Hide");
            // A start time of zero marks the popup as not timed, so Update stops trying to hide
            // it.
            _startTime = 0;
        }

        public void Update()
        {
            // A popup shown at 10 seconds is hidden on the first frame after 16 seconds.
            if (_startTime > 0.0f && _startTime + _interval < Time.time) {
                Hide();
            }
        }
    }

    private class GoldIncome : Income {
        private Text _towns;
        private Text _mines;
        private Text _armies;
        private Text _sum;

        public GoldIncome(GameObject income) : base(income)
        {
            _towns = income.transform.Find("towns/value").GetComponent<Text>();
            _mines = income.transform.Find("mines/value").GetComponent<Text>();
            _armies = income.transform.Find("armies/value").GetComponent<Text>();
            _sum = income.transform.Find("sum").GetComponent<Text>();
        }

        public void Set(PlayerController player)
        {
            // Town income combines base income and city income.
            _towns.text = (player.IncomeBase(ResourceType.GOLD) + player.IncomeCities(ResourceType.GOLD)).ToString();
            _mines.text = player.IncomeMines(ResourceType.GOLD).ToString();
            _armies.text = player.IncomeUnits(ResourceType.GOLD).ToString();
            int sum = player.Income(ResourceType.GOLD);
            // Only positive sums get a plus sign and the dimmed green; zero and negative sums show
            // in red.
            _sum.text = (sum > 0 ? "+" : string.Empty) + sum.ToString();
            _sum.color = sum > 0 ? Config.Colors.Green * 0.7f : Config.Colors.Red;
        }
    }

    private class ManaIncome : Income {
        private Text _towns;
        private Text _mines;

        public ManaIncome(GameObject income) : base(income)
        {
            _towns = income.transform.Find("towns/value").GetComponent<Text>();
            _mines = income.transform.Find("mines/value").GetComponent<Text>();
        }

        public void Set(PlayerController player)
        {
            _towns.text = (player.IncomeBase(ResourceType.MANA) + player.IncomeCities(ResourceType.MANA)).ToString();
            _mines.text = player.IncomeMines(ResourceType.MANA).ToString();
        }
    }
}
