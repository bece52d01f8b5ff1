/*
 * Shows clan battle statistics as a single-column scrolling list with win and battle totals. The
 * layer registers itself in the static instance on Awake, so outside code can call the static
 * SetWaitDataMode to show a progress bar while waiting, and then SetContent to fill in the rows.
 * SetContent groups the dictionary keys by the substrings "Guardian", "Monster" and "Knight", adds
 * one row per matching key, and sums all the counts into the totals.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ClanBattleDetailLayer : BaseLayer
{
    public ScrollComponent scrollComponent;
    public RectTransform topContentTransform;
    public RectTransform gridContentTransform;

    public QuadProcessBar processBar;

    public Text allBattlesCount;
    public Text allWinsCount;

    public Text caption;
    public Text total;
    public Text battles;
    public Text wins;

    public List<StatsAvatarRowComponent> monsterRows = new List<StatsAvatarRowComponent>();
    public List<StatsImageRowComponent> statsRows = new List<StatsImageRowComponent>();

    /// <summary>
    /// The most recently awakened layer; both static methods do nothing while it is null.
    /// </summary>
    public static ClanBattleDetailLayer instance = null;

    protected override void Init()
    {
        // Configures one column of 100-unit rows with no spacing and a fixed 340-unit top indent.
        scrollComponent.Init(-1);
        scrollComponent.row_height = 100;
        scrollComponent.rows_span = 0;
        scrollComponent.columns_span = 0;
        scrollComponent.SetColumnCount(1);
        scrollComponent.top_indent = 340;
        scrollComponent.top_max_indent = 340;
        scrollComponent.MakeCombinedIndent();
        scrollComponent.SetModeAuto(false);
    }

    protected override void OnShow()
    {
        OnResize();
    }

    /// <summary>
    /// Empties the list and starts the progress bar until SetContent arrives.
    /// </summary>
    public static void SetWaitDataMode()
    {
        if (instance != null)
        {
            instance.ClearContent();
            instance.processBar.gameObject.SetActive(true);
            instance.processBar.StartAnimation();
        }
    }

    public static void SetContent(IDictionary conentData)
    {
        if (instance != null)
        {
            instance.ClearContent();
            instance.processBar.gameObject.SetActive(false);
            int rows = 0;


            int allBattlesCount = 0;
            int allWinsCount = 0;

            // Keys are walked once per category, so the rows come out with Guardian rows first,
            // then Monster, then Knight.
            ICollection keys = conentData.Keys;

            //угнетающе... Для каждой категории группу из 4 видов боёв выводим отдельно. Должно было быть скомпоновано по идентификаторам боёв, потом суммировано
            string[] keysKV = {"Guardian", "Monster", "Knight"};
            for (int keysKVIter = 0; keysKVIter < keysKV.Length; keysKVIter ++)
            {
                foreach (System.Object item_unknown in keys)
                {
                    string item = item_unknown.ToString();
                    if (item.Contains(keysKV[keysKVIter]))
                    {
                        IDictionary data = (IDictionary)conentData[item];

                        // Counts arrive as doubles. For example, a win count of 3 and a lose count
                        // of 2 give 5 battles.
                        int winCount = (int)(double)data["win_count"];
                        int battlesCount = winCount + (int)(double)data["lose_count"];

                        if (item.Contains("Monster"))
                        {
                            MapCatalog.MapPoint point = MapCatalog.GetPoint(item);
                            // A Monster or Knight key with no MapCatalog point adds no row, but
                            // its counts still go into the totals.
                            if (point != null)
                            {
                                StatsAvatarRowComponent statRow = StatsAvatarRowComponent.Create(point.icon, point.level, point.sublevel, Localizations.GetString(point.id));
                                instance.scrollComponent.AddElement(statRow);
                                statRow.SetStats(battlesCount, winCount);
                                instance.monsterRows.Add(statRow);
                            }
                        }
                        else if (item.Contains("Knight"))
                        {
                            MapCatalog.MapPoint point = MapCatalog.GetPoint(item);
                            if (point != null)
                            {
                                StatsImageRowComponent statRow = StatsImageRowComponent.Create(MapCatalog.IconType.Knight, point.iconColor, Localizations.GetString(point.id));
                                instance.scrollComponent.AddElement(statRow);
                                statRow.SetStats(battlesCount, winCount);
                                instance.statsRows.Add(statRow);
                            }
                        }
                        else if (item.Contains("Guardian"))
                        {
                            StatsImageRowComponent statRow = StatsImageRowComponent.Create(MapCatalog.IconType.GuardianBattle, Color.white, Localizations.GetString(LocalizationEnum.guardian_battle));
                            instance.scrollComponent.AddElement(statRow);
                            statRow.SetStats(battlesCount, winCount);
                            instance.statsRows.Add(statRow);
                        }

                        allBattlesCount += battlesCount;
                        allWinsCount += winCount;

                        rows ++;
                    }
                }
            }

            // The content size is recalculated once, after all rows are added.
            instance.scrollComponent.UpdatecontentSize();
            instance.allBattlesCount.text = allBattlesCount.ToString();
            instance.allWinsCount.text = allWinsCount.ToString();
        }
    }

    /// <summary>
    /// Empties the row lists and the scroll view together, so they stay in step.
    /// </summary>
    public void ClearContent()
    {
        monsterRows.Clear();
        statsRows.Clear();
        scrollComponent.Clear();
    }
    /// <summary>
    /// Registers this layer for the static methods.
    /// </summary>
    private void Awake()
    {
        instance = this;
    }
}
