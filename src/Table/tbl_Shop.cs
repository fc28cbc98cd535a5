using UnityEngine;
using System;

namespace Table
{
	/// <summary>
	/// tbl_Shop
	/// </summary>
	[Serializable]
	public class tbl_Shop : tbl_base
	{
		/// <summary>
		/// One shop product, covering display rules, ad limits, cost, reward, bonus and store ids.
		/// </summary>
		public tbl_Shop()
		{
		}
		public Int32 name { get; set; }          // 이름
        public Int32 desc { get; set; }          // 설명
        public Int32 category { get; set; }          // 상품 카테고리
        /// <summary>
        /// show and ad_use are Int32 rather than bool, so they hold whatever number the data gives.
        /// </summary>
        public Int32 show { get; set; }          // 출력 여부
        public Int32 show_LimitDifficultyMin { get; set; }          // 최소 난이도
        public Int32 show_LimitDifficultyMax { get; set; }          // 최대 난이도
        public Int32 list_type { get; set; }          // 갯수형/패키지형
        public Int32 ad_use { get; set; }          // 광고 보기 여부
        public Int32 ad_coolTime { get; set; }          // 광고 쿨타임
        public Int32 ad_dayLimitCount { get; set; }          // 광고 시청 제한 기준 값
        public Int32 buy_limitCount { get; set; }          // 일일 구매 최대 제한
        public Int32 cost_currencyType { get; set; }          // 재화타입
        /// <summary>
        /// There is one cost column per region. Costs are Single, while reward and bonus values are
        /// Int32.
        /// </summary>
        public Single cost_currencyValue { get; set; }          // 재화양
        public Single cost_currencyValue_us { get; set; }          // 재화양
        public Single cost_currencyValue_jp { get; set; }          // 재화양
        public Single cost_currencyValue_ta { get; set; }          // 재화양
        public Int32 reward_currencyType { get; set; }          // 재화타입
        public Int32 reward_currencyValue { get; set; }          // 재화양
        public Int32 reward_randomItemType { get; set; }          // 아이템 종류
        public Int32 reward_randomItemCount { get; set; }          // 아이템 수량
        /// <summary>
        /// The reward_randdom columns keep this spelling, so any name-matched column has to match
        /// it.
        /// </summary>
        public Int32 reward_randdomItemTierMin { get; set; }          // 아이템 등급
        public Int32 reward_randdomItemNameMin { get; set; }          // 아이템 랜덤 이름
        public Int32 reward_packageId { get; set; }          // 패키지 id
        public Int32 bonus_requireCount { get; set; }          // 보너스 획득 조건 카운트
        public Int32 bonus_currencyType { get; set; }          // 보너스 재화타입
        public Int32 bonus_currencyValue { get; set; }          // 보너스 재화양
        /// <summary>
        /// The column comment gives its range as G0 to G100.
        /// </summary>
        public Int32 bonus_adDelete { get; set; }          // 광고 삭제 확률 G0 ~ G100
        public String icon_name { get; set; }          // 아이콘 이름
        public String icon_badgeName { get; set; }          // 뱃지 아이콘 이름
        /// <summary>
        /// There is a separate product id for each app store.
        /// </summary>
        public String productId_AOS { get; set; }          // 마켓 제품 ID AOS
        public String productId_IOS { get; set; }          // 마켓 제품 ID IOS
	}
}
