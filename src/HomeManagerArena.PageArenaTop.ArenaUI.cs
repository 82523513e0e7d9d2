using UnityEngine;

public partial class HomeManagerArena
{
    public partial class PageArenaTop : Home.PageArenaBase
    {
        /// <summary>
        /// トップの表示: フロア、称号、戦績、アリーナポイントと次のフロアまでのポイント、ポイントのバー
        /// </summary>
        private void SetArenaUI()
        {
            int floor = Mathf.Min(go.arenaFloor, hm.arenaApi.GetMaxArenaFloor());
            this.hma.ao.topFloorSpriteNumber.number = floor;
            this.hma.ao.topFloorLabel.text = go.homeStringList.GetString(HomeArenaEnum.Mes_Floor_Unit);

            // The title is the one won on the floor reached; with none the label is empty.
            var arenaReward = hm.arenaApi.GetArenaReward(floor);
            this.hma.ao.topTitleLabel.text = arenaReward == null ? string.Empty : string.Format(go.homeStringList.GetString(HomeArenaEnum.Mes_TitleWin), arenaReward.title);

            this.hma.ao.topRecrordLabel.text = string.Format(go.homeStringList.GetString(HomeArenaEnum.Mes_BattleResults)
                , go.arenaWinNum
                , go.arenaLoseNum
                );
            this.hma.ao.topArenaPointLabel.text = string.Format("[ffff00]{0}[ffffff] P", go.arenaPoint);
            this.hma.ao.topArenaPointNextLabel.text = string.Format("{0}P", hm.arenaApi.GetNextArenaPoint(floor, go.arenaPoint));

            // As on the result page: the bar fills from the floor's point to the next floor's.
            int lowerPoint = hm.arenaApi.GetArenaPoint(floor);
            int upperPoint = hm.arenaApi.GetNeedArenaPoint(floor);
            float ratio = 0;
            if (upperPoint - lowerPoint > 0)
            {
                ratio = Mathf.Clamp01((float)(go.arenaPoint - lowerPoint) / (float)(upperPoint - lowerPoint));
            }
            this.hma.ao.topArenaPointHBar.value = ratio;
        }
    }
}
