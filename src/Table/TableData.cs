/*
 * Keeps the game's data tables in memory as dictionaries keyed by record id and answers lookups on
 * them. Init starts InitTable as a coroutine. InitTable compares the per-table versions saved in
 * player prefs with a version list fetched from the server, downloads changed or locally missing
 * tables into Application.persistentDataPath, and then calls TableFileLoad. TableFileLoad fills
 * each dictionary through TableLoader, which reads the persisted file or falls back to a bundled
 * Resources asset. It then builds the element matrix, the g_Arg constants and several lists from
 * that data. The Find and Get methods read these dictionaries, which stay null until TableFileLoad
 * has run.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using System.Reflection;
using System.Linq;

using UnityEngine;


/// <summary>
/// Holds one dictionary per table type plus derived caches. Each TableFileLoad replaces them rather
/// than merging, because TableLoader assigns a new dictionary through its ref parameter.
/// </summary>
public class TableData : SingletonLocal<TableData>
{
    //json 파일을 읽고, 데이터베이스로 저장을 한다. 
    //이를 활용하여 서버에 올라간 파일인지 (g_Constanst) 읽어들여 동적으로 지정을 할 수 있게된다. (일종의 값 편집, 통계, 등으로 체크가 가능하게)
	//테이블의 의미는 ( class(DB)의 인스턴스(Record)를 모아놓은 리스트 ) 즉, 맵으로 변경하였으므로 딕셔너리가 되겠다. 
	
	//키는 int 값으로 한다. 
	private Dictionary<int,Table.tbl_OptionList> OptionDict = null;
	private Dictionary<int,Table.tbl_SetOption> SetOptionDict = null;
	private Dictionary<int,Table.tbl_HeroJob> HeroJobDict = null;
	private Dictionary<int,Table.tbl_HeroSkill> HeroSkillDict = null;
	private Dictionary<int,Table.tbl_SkillBuff> SkillBuffDict = null;
	private Dictionary<int,Table.tbl_Chapter> ChapterDict = null;
	private Dictionary<int,Table.tbl_HeroLevel> HeroLevelDict = null;
	private Dictionary<int,Table.tbl_LevelUp> LevelUpDict = null;
	private Dictionary<int,Table.tbl_LevelRevisionRatio> LevelRevisionRatioDict = null;
	private Dictionary<int,Table.tbl_Element> ElementDict = null;
	private Dictionary<int,Table.tbl_MonsterBasic> MonsterBasicDict = null;
	private Dictionary<int,Table.tbl_MonsterLevel> MonsterLevelDict = null;
	private Dictionary<int,Table.tbl_MonsterGrade> MonsterGradeDict = null;
	private Dictionary<int,Table.tbl_ItemNamingGrade> ItemNamingGradeDict = null;
	private Dictionary<int, Table.tbl_ItemTierGrade> ItemTierGradeDict = null;
	private Dictionary<int,Table.tbl_EquipTypeOption> EquipTypeOptionDict = null;
	private Dictionary<int,Table.tbl_EquipRandomOption> EquipRandomOptionDict = null;
	private Dictionary<int,Table.tbl_GambleBoxItem> GambleBoxItemDict = null;
	private Dictionary<int,Table.tbl_Item> ItemDict = null;
	private Dictionary<int,Table.tbl_Stage> StageDict =null;
	private Dictionary<int, Table.tbl_Achievement> AchievementDict = null;
	private Dictionary<int, Table.tbl_DayMission> DayMissionDict = null;
	private Dictionary<int, Table.tbl_Ranking> RankingDict = null;
	private Dictionary<int, Table.tbl_Shop> ShopDict = null;
	private Dictionary<int, Table.tbl_ShopPackage> ShopPackageDict = null;
	private Dictionary<int, Table.tbl_ShopSale> ShopSaleDict = null;
	private Dictionary<int, Table.tbl_ShopSummonItem> ShopSummonItemDict = null;
	/// <summary>
	/// Filled by TableFileLoad and also by InitLanguageDict, which reloads this table on its own.
	/// </summary>
	private Dictionary<int, Table.tbl_Language> LanguageDict = null;
	//어떤 속성이 어떤 속성에게 얼마의 데미지를 받는가.
	public float[,] ElementTable = null; //땅 불 물 바람 빛 어둠 (6개의 속성)

	//옵션 타입별로 값을 보여주기 위해
	public Dictionary<ClientEnum.ModType, Table.tbl_OptionList> OptionTypeDict = null;
	//인첸트 보정
	List<decimal> TierDropRateList = null;
	//다음 레벨업
	List<Table.tbl_LevelUp> LevelUpList = null;
	//랭킹 읽을 때 
	List<Table.tbl_Ranking> RankingList = null;
	//캐쉬목록
	List<Table.tbl_ShopSummonItem> ShopSummonList = null;
	
	/// <summary>
	/// Player-prefs key under which VersionDict is saved as a map from table name to version
	/// number.
	/// </summary>
	private string TABLE_VERSION_DICT_PREF = "TableVersion";
	public TableData()
	{
		
	}
	/// <summary>
	/// Keeps this object alive across scene loads so the loaded tables remain available after a
	/// scene change.
	/// </summary>
	public void Start(){
		DontDestroyOnLoad(this);
	}
	
	
	//각 테이브블 json 데이터를 다운 받는다.
	public void Init(Action<string> _progress, Action _onComplete){
		// Returns at once while the download and load run over later frames; _onComplete fires
		// only after TableFileLoad has finished. Both callbacks are invoked without null checks,
		// so callers must pass non-null delegates.
		StartCoroutine(InitTable(_progress, _onComplete));
	}
	// 번역 목록만 별도로 컨트롤한다.
	public void InitLanguageDict()
	{
		// Reads tbl_Language from the persisted file or the bundled resource without any version
		// check or download, then passes the new dictionary to LanguageManager.
		TableLoader<Table.tbl_Language> (ref LanguageDict);
		SingletonLocal<LanguageManager>.Instance.UpdateData(LanguageDict);
	}
	
	
	//테이블이름
	private string[] TableNames = new string[]
	{
		"tbl_Arg",
		"tbl_OptionList",
		"tbl_SetOption",
		"tbl_HeroJob",
		"tbl_HeroSkill",
		"tbl_SkillBuff",
		"tbl_Chapter",
		"tbl_HeroLevel",
		"tbl_LevelUp",
		"tbl_LevelRevisionRatio",
		"tbl_Element",
		"tbl_MonsterBasic",
		"tbl_MonsterLevel",
		"tbl_MonsterGrade",
		"tbl_ItemNamingGrade",
		"tbl_ItemTierGrade",
		"tbl_EquipTypeOption",
		"tbl_EquipRandomOption",
		"tbl_GambleBoxItem",
		"tbl_Item",
		"tbl_Stage",
		"tbl_Achievement",
		"tbl_DayMission",
		"tbl_Ranking",
		"tbl_Shop",
		"tbl_ShopPackage",
		"tbl_ShopSale",
		"tbl_ShopSummonItem"
	};

	//버전관련 테이블 이름
	string VersionTblName = "tbl_version";

	//주소
	string Url = "https://tables.example/shadowhunter/TableData/";
	/// <summary>
	/// Used for both the remote file name and the persisted local copy, so a downloaded table is
	/// read back by TableLoader under the same name.
	/// </summary>
	string FileExt = ".txt";
	
	//버전 파일에서 테이블 버전 정보를 받아 (초기셋팅 0)
	//갱신된 테이블 목록을 파악합니다.
	//갱신된 테이블이 있으면 해당 목록 다운
	//테이블 버전 정보 업데이트.
	Dictionary<string,int> VersionDict = null; //현재 가지고 있는 테이블 목록 
	/// <summary>
	/// A failure, whether of the version list or of a single table, still ends in TableFileLoad and
	/// _onComplete, so the game runs on whatever local files or bundled resources exist.
	/// </summary>
	private IEnumerator InitTable(Action<string> _progress, Action _onComplete){
		
		Dictionary<string,int> downloadFileDict = new Dictionary<string, int>();

		// Returns the saved map from table name to version; null or empty means nothing has been
		// saved yet.
		VersionDict = Client.PlayerPref.LoadDictionaryPref<string, int> (TABLE_VERSION_DICT_PREF);

		//로컬 버전파일이 존재하지 않을 경우 초기 설정
		if (VersionDict == null || VersionDict.Count == 0)
		{
			// Every name in TableNames starts at version 0, so on a first run any server entry
			// whose version differs from 0 is scheduled. For example, a server value of 5 for
			// tbl_Item against a local 0 gets fetched.
			VersionDict = new Dictionary<string, int>();
			for (int i = 0; i < TableNames.Length; i++) 
			{
				VersionDict.Add (TableNames[i], 0);
			}
		}
		
		//서버의 버전 정보 리스트를 다운로드
		Dictionary<string,int> serverDict = new Dictionary<string, int>();
		// The yield below suspends the coroutine until the request finishes; error then tells
		// whether w.text is usable.
		WWW w = new WWW(Url + VersionTblName +FileExt);
		yield return w;
		
		// Leaving downloadFileDict empty here makes the code skip the whole download block below.
		if (w.error != null)
		{
			//IOS 접근 권한 에러 
			//접근 불가 혹은 다운로드 에러 인 경우

			//다음 과정으로 넘어간다.
		}
		else
		{
			//초기화된 버전 정보 리스트
			serverDict = JsonReader.Deserialize<Dictionary<string,int>>(w.text);
			
			downloadFileDict.Clear();
			
			//서버 버전목록 기준 반복문
			foreach(var serverTblInfo in serverDict)
			{

				//로컬 버전목록에 정보를 체크한다.
				if (VersionDict.ContainsKey(serverTblInfo.Key))
				{
				//서버 버전의 값이 다른 경우	--버전 업
					if (serverTblInfo.Value != VersionDict[serverTblInfo.Key])
					{
						// Example: a local tbl_Stage at 3 and a server value of 4 add tbl_Stage
						// with 4. A lower server version also counts as a difference and is
						// downloaded too.
						downloadFileDict.Add(serverTblInfo.Key,serverTblInfo.Value);
					}
				}

				//로컬 버전목록에 파일이 존재하지 않는 경우( 초기 다운로드 ) -- 데이터셋이 추가 되었을 경우
				if(File.Exists(Application.persistentDataPath + "/" + serverTblInfo.Key+ FileExt) == false)
				{
					//로컬버전에서 다운로드에 추가되지 않은 테이블인 경우
					if (downloadFileDict.ContainsKey(serverTblInfo.Key) == false)
					{
						//다운로드 파일 리스트에 추가
						downloadFileDict.Add (serverTblInfo.Key,serverTblInfo.Value);
					}
				}
			} 

		}

		if (downloadFileDict.Count > 0)
		{
			// Stays true only if every listed file downloads; it decides below whether the
			// versions are saved.
			bool isComplete = true;
			
			//다음 파일 다운로드
			//다운로드 대상 json 다운
			//현재 진행도 전달.
			int curIndex = 0;
			int maxCount = downloadFileDict.Count;
			
			foreach(var iter in downloadFileDict)
			{
				// Incremented before reporting so the text counts from 1 to maxCount, e.g.
				// "Download - 2 / 5".
				curIndex++;
				//진행 상황 표시
				_progress("Download - " + curIndex.ToString() + " / " + maxCount.ToString());
				
				
				//다운로드 전달.
				WWW newFile = new WWW(Url + iter.Key + FileExt);
				yield return newFile;
				
				// break stops the remaining downloads; files already written in this loop stay on
				// disk.
				if (newFile.error != null)
				{
					//IOS 접근 권한 에러 
					//접근 불가 혹은 다운로드 에러 인 경우
					isComplete = false;
					break;
				}
				else
				{
				        string data = newFile.text;
				        // File.CreateText overwrites any existing copy of the table.
				        StreamWriter file = File.CreateText(Application.persistentDataPath + "/" + iter.Key + FileExt);
				        file.WriteLine(data);
				        file.Close();
				        yield return 0;
				}
				// Reached only after a successful write. The version changes only in memory; the
				// saved versions are untouched after a partial failure, so the next run compares
				// against the old ones again.
				VersionDict[iter.Key] = iter.Value;
				yield return 0;
			}

			if (isComplete)
			{
				// Saving only here means the stored versions never include a version from a run
				// where a download failed.
				Client.PlayerPref.SaveDictionaryPref<string,int>(TABLE_VERSION_DICT_PREF, VersionDict);
				_progress("Download Complete.");
			}
		}

		yield return 0;
		
		_progress("Load Table...");

		// Runs whether or not anything was downloaded, so the tables are reloaded from disk or
		// resources every time.
		TableFileLoad(); //파일을 로드하여 딕셔너리에 추가한다. 
		
		yield return 0;

		_progress("Load Complete.");

		//완료
		_onComplete();
	}

	
	public void TableFileLoad(){
		 
		// GetTotalMemory(true) forces a full collection before measuring, so the two readings
		// bracket the growth caused by loading.
		long beforeMemory = System.GC.GetTotalMemory(true);
		long afterMemory = 0;

		// Each call replaces the field, through ref, with a newly built dictionary.
		TableLoader<Table.tbl_HeroJob> (ref HeroJobDict); //캐릭터 job
		
		TableLoader<Table.tbl_OptionList>(ref OptionDict); //아이템 테이블
		TableLoader<Table.tbl_SetOption>(ref SetOptionDict);
		
		TableLoader<Table.tbl_HeroSkill>(ref HeroSkillDict); //캐릭터 스킬
		TableLoader<Table.tbl_SkillBuff>(ref SkillBuffDict); //버프 테이블
		
		TableLoader<Table.tbl_Chapter>(ref ChapterDict); 
		
		TableLoader<Table.tbl_HeroLevel>(ref HeroLevelDict);
		TableLoader<Table.tbl_LevelUp>(ref LevelUpDict);
		TableLoader<Table.tbl_LevelRevisionRatio>(ref LevelRevisionRatioDict);
		
		TableLoader<Table.tbl_Element>(ref ElementDict);
		
		TableLoader<Table.tbl_MonsterBasic>(ref MonsterBasicDict);
		TableLoader<Table.tbl_MonsterLevel>(ref MonsterLevelDict);
		TableLoader<Table.tbl_MonsterGrade>(ref MonsterGradeDict);
		
		TableLoader<Table.tbl_ItemNamingGrade>(ref ItemNamingGradeDict);
		TableLoader<Table.tbl_ItemTierGrade>(ref ItemTierGradeDict);
		TableLoader<Table.tbl_EquipTypeOption>(ref EquipTypeOptionDict);
		
		TableLoader<Table.tbl_EquipRandomOption>(ref EquipRandomOptionDict);
		
		TableLoader<Table.tbl_Item>(ref ItemDict);
		TableLoader<Table.tbl_Stage>(ref StageDict);
		
		TableLoader<Table.tbl_GambleBoxItem>(ref GambleBoxItemDict);
		
		TableLoader<Table.tbl_Achievement>(ref AchievementDict);
		TableLoader<Table.tbl_DayMission> (ref DayMissionDict);

		TableLoader<Table.tbl_Ranking> (ref RankingDict);
		
		TableLoader<Table.tbl_Shop>(ref ShopDict);
		TableLoader<Table.tbl_ShopPackage>(ref ShopPackageDict);
		TableLoader<Table.tbl_ShopSale>(ref ShopSaleDict);
		TableLoader<Table.tbl_ShopSummonItem>(ref ShopSummonItemDict);

		TableLoader<Table.tbl_Language>(ref LanguageDict);
		
		//NextHeroLevel List 갱신 
		LevelUpList = LevelUpDict.Values.ToList ();

		// tbl_Arg rows are only needed to set g_Arg, so they live in a local dictionary that is
		// not kept.
		Dictionary<int,Table.tbl_Arg> TempDict = new Dictionary<int, Table.tbl_Arg>();
		TableLoader<Table.tbl_Arg>(ref TempDict);




		afterMemory = System.GC.GetTotalMemory(true);

		long useMemory = afterMemory - beforeMemory;

		#region 전처리
		
		//PreLoad
		CreateElementTable();
		// Like CreateElementTable above it, SetArg depends on the dictionaries loaded earlier in
		// this method, so this derived setup must stay after the loaders.
		SetArg(TempDict);
		
		// 옵션타입별로 섞일 테이블 추가
		OptionTypeDict = new Dictionary<ClientEnum.ModType, Table.tbl_OptionList> ();
		foreach (var iter in OptionDict.Values) 
		{
			// Keys by the option's type cast to ModType, so each type may appear in only one
			// tbl_OptionList row. A repeated type makes Add throw ArgumentException, and the rest
			// of the setup does not run.
			OptionTypeDict.Add((ClientEnum.ModType)iter.type,iter);
		}

		// 인첸트 계급스탯 상승폭 설정용 리스트 
		TierDropRateList = new List<decimal>();
		foreach (var iter in ItemTierGradeDict.Values) 
		{
			// Holds one rate per tier row, in ItemTierGradeDict enumeration order.
			TierDropRateList.Add(iter.enchantTierGrade_rate);
		}

		//현금구매의 요소 소환 리스트
		ShopSummonList = new List<Table.tbl_ShopSummonItem>();
		foreach (var iter in ShopSummonItemDict.Values) 
		{
			// Cached so GetShopSummonList returns this same list instance until the next
			// TableFileLoad.
			ShopSummonList.Add (iter);
		}

		//번역 테이블 갱신
		SingletonLocal<LanguageManager>.Instance.UpdateData(LanguageDict);
		#endregion

	}



	/// <summary>
	/// Parses the table whose name equals typeof(T).Name. A record class must therefore be named
	/// exactly like its downloaded file and its bundled asset under Resources/Data.
	/// </summary>
	public void TableLoader<T>(ref Dictionary<int,T> _dict)
	{
			string TableName = typeof(T).Name ; //"tbl_arg"

			List<T> list = new List<T>();
			string strResourceFile = string.Empty;

			bool isResource = false;
			//================================================================
			//파일 접근
			//================================================================

			if (File.Exists(Application.persistentDataPath + "/" + TableName+ FileExt))
			{
				 // Lines are concatenated without their line breaks before parsing.
				 StreamReader file = File.OpenText(Application.persistentDataPath + "/" + TableName+ FileExt);
				 while (!file.EndOfStream)
				 {
					 strResourceFile += file.ReadLine();
				 }
				 file.Close(); 

				if (!string.IsNullOrEmpty(strResourceFile))
				{
					// A file that exists but reads as empty is treated like a missing one and
					// falls back to the bundled asset.
					isResource = false;
				}
				else
				{
					isResource = true;
				}
			}
			//기본 아이템 테이블 문서를 로그램 설치 후 첫 설정 시에 읽어들인다.
			else
			{
				isResource = true;
			}
			if (isResource)
			{
				// Resources.Load returns null when no asset exists at that path, and
				// strResourceFile is then left as it was.
				TextAsset txt_result = Resources.Load("Data/"+TableName) as TextAsset;
					//"ResearchData/ EnumBook" 상대경로로 접근(단 앞에 Resources 로 같은 경로로 접근하여야한다.)
					//UnityEngine/Resources 라는 이름만 예약어로 허용된다. 
				if (txt_result != null)
				{
					strResourceFile = txt_result.text;
				}
			}
			string json = SafeSaveUtil.GetString(strResourceFile);
			
			// T has no constraint, so the same JSON is parsed a second time as tbl_base[] only to
			// read each record's id. Both arrays come from one text, so index i refers to the same
			// record in each.
			T[] categories = JsonReader.Deserialize<T[]>(json); //리스트를 카테고리화 할 때 씀. (T[])

			
			Table.tbl_base[]  baseCategories = JsonReader.Deserialize<Table.tbl_base[]>(json); //리스트를 카테고리화 할 때 씀.
		

			_dict = new Dictionary<int, T>();
			//key, value로 저장함. , 매번 순차적으로 검색할 수는 없기에...
			//id를 int로 고정 

			for (int i = 0; i < categories.Length; i++) {
				// A duplicate id in one table makes Add throw ArgumentException and leaves _dict
				// partly filled.
				_dict.Add (baseCategories[i].id, categories[i]);
			} 
	}
	
	#region Element
	/// <summary>
	/// The row index is the tbl_Element id and the column is the ElementType of each relative_
	/// field; for example, a record's relative_fire goes to its row in the Fire column. Cells not
	/// assigned stay 0, and an id at or above ElementType.Max throws IndexOutOfRangeException.
	/// </summary>
	private void CreateElementTable(){

		//현재 속성은 6가지 행렬  X method TableInfo.totalelementCount 
		ElementTable = new float[(int)ClientEnum.ElementType.Max, (int)ClientEnum.ElementType.Max];
		
		//기본으로 쎄팅하고, 반복문을 돌며 값을 변경해준다. 
		//							 현재 / 0: 어쎄싱 지표타입(초기화로 사용안함)   //   1: 불    /  2: 물  /  3: 바람  /  4: 어둠  /   5: 빛
		//두번째 차원을 쓸 때 각 행열의 갯수는 동일하게 맞추어 주어야한다. 
				
		foreach (var iter in ElementDict.Values) 
		{
			ElementTable[iter.id, (int)ClientEnum.ElementType.Fire]=iter.relative_fire;
			ElementTable[iter.id, (int)ClientEnum.ElementType.Ice]=iter.relative_ice;
			ElementTable[iter.id, (int)ClientEnum.ElementType.Wind]=iter.relative_wind;
			ElementTable[iter.id, (int)ClientEnum.ElementType.Dark]=iter.relative_dark;
			ElementTable[iter.id, (int)ClientEnum.ElementType.Light]=iter.relative_light;
		}
	}
	#endregion

	void SetArg(Dictionary<int,Table.tbl_Arg> _dict)
	{
		foreach(var iter in _dict.Values) 
		{
			    FieldInfo fieldInfo = null;

				// Finds a public field on g_Arg named by the row's arg, and rows naming no such
				// field are skipped. SetValue with a null target below requires that field to be
				// static.
				fieldInfo = typeof(g_Arg).GetField(iter.arg);
				
				if (fieldInfo==null)
				{
						continue;
				}
				if (fieldInfo.FieldType==typeof(float))
				{
						// Floats parse with the invariant culture, so "1.5" reads as 1.5 under any
						// device locale, while ints use int.Parse with the current culture.
						// Unparsable text throws FormatException and stops the remaining rows, and
						// fields of other types are left as they are.
						float value = float.Parse(iter.value, System.Globalization.CultureInfo.InvariantCulture);
						fieldInfo.SetValue(null,value);
				}
				else if (fieldInfo.FieldType==typeof(int))
				{
						int value = int.Parse(iter.value);
						fieldInfo.SetValue(null,value);
				}
				///각 변수에 대한 예외사항은 아직 없는걸로 판단. 
				//단지 float과 int만 변경하는 경우,  string 같은 경우는 여기서  if else 추가한다. 
				
				
	      }
	}
		
	#region Optioon
	public Table.tbl_OptionList FindOptionDict(ClientEnum.ModType _type)
	{
		// Returns null only before TableFileLoad builds OptionTypeDict. After that, a type with no
		// option row makes the indexer throw KeyNotFoundException.
		if (OptionTypeDict == null)
			return null;
		
		return OptionTypeDict[_type];
	}
	#endregion
	
	#region Hero

	 /// <summary>
	 /// Like the other id lookups, returns null for an unknown id. It throws if called before
	 /// loading, while the dictionary is still null.
	 /// </summary>
	 public Table.tbl_HeroJob FindHeroJob(int _id){
		if (HeroJobDict.ContainsKey(_id)){
			return HeroJobDict[_id];	
		}
		return null;
	}

	/// <summary>
	/// Looks up the chapter first, then scans the stages for the first whose chapter field equals
	/// that chapter's id and whose stage field equals _index. Returns null if the chapter or such a
	/// stage is missing.
	/// </summary>
	public Table.tbl_Stage FindChapterInStage(int _chapterId, int _index)
	{
		Table.tbl_Chapter chapter = FindChapter(_chapterId);
		if (chapter != null)
		{
			foreach(var iter in StageDict.Values)
			{
				if (iter.chapter == chapter.id && iter.stage == _index)
				{
					return iter;
				}
				
			}
		}
		else
		{
			return null;
		}
		return null;
		
	}
		
	public Table.tbl_Stage FindStage(int _id)
	{
		if (StageDict.ContainsKey(_id))
		{
			return StageDict[_id];
		}
		return null;
	}	
			
	public Table.tbl_Chapter FindChapter(int _id)
	{
		if (ChapterDict.ContainsKey(_id))
		{
			return ChapterDict[_id];
		}
		return null;
	}	
			
		//해당 난이도별로 챕터 List를 가져온다.
	public List<Table.tbl_Chapter> FindChapterForDifficulty(ClientEnum.GradeType _diff)
	{
		List<Table.tbl_Chapter> list = new List<Table.tbl_Chapter>();

		foreach (var iter in ChapterDict.Values)
		{
			// Compares the enum's integer value with the row's difficulty; an empty list means no
			// chapter matched.
			if ((int)_diff == iter.difficulty)
			{
				list.Add (iter);
			}
		}

		return list;
	}
			
	#endregion


	#region HeroLevel
	public Table.tbl_LevelUp FindLevelup(int _id){
		if (LevelUpDict.ContainsKey(_id)){
			return LevelUpDict[_id];	
		}
		return null;
	}
	public List<Table.tbl_LevelUp> GetLevelUpList(){
		// Returns the list built in TableFileLoad itself rather than a copy, so a caller that
		// changes it changes what later callers see.
		return LevelUpList;
	}
	#endregion 
	#region 레벨 보정값 수정
	public Table.tbl_LevelRevisionRatio FindLevelRevisionRatioForLevel(int _playerLevel, int _monsterLevel)
	{
			//디폴스트 보정 테이블
			//레벨이 몹레벨 - 캐릭터 레벨로 0인 값을 리턴한다.
		Table.tbl_LevelRevisionRatio defaultTable = FindLevelRevisionRatio(12);//각 상수에 맞도록 리턴 

		// The gap is monster level minus player level; for example, player 10 and monster 13 give
		// 3. The first row whose levelMin..levelMax range holds 3, both ends included, is
		// returned. Otherwise the method returns the row with id 12 fetched above, which is null
		// if that id is absent.
		int subLevel = _monsterLevel - _playerLevel;
		
		foreach(var iter in LevelRevisionRatioDict.Values) 
		{
				if (iter.levelMin <= subLevel && subLevel <= iter.levelMax)
				{
					return iter;
				}
		}
		return defaultTable;
	}
	/// <summary>
		/// 테이블만 리턴.
		/// </summary>
		/// <returns>The level revision ratio.</returns>
		/// <param name="_id">Identifier.</param>
	public Table.tbl_LevelRevisionRatio FindLevelRevisionRatio(int _id){
		if (LevelRevisionRatioDict.ContainsKey(_id)){
			return LevelRevisionRatioDict[_id];	
		}
		return null;
	}
	#endregion 
	
	#region enchant
	//강화 테이블
	public List<decimal> GetTierDropRateList(){
		// Same instance on every call; it is rebuilt only by TableFileLoad.
		return TierDropRateList;
	}
	#endregion

	#region SetOption
	//세트보정 테이블
	public List<Table.tbl_SetOption> GetSetOptionList(){
		// Builds a new list on each call.
		return SetOptionDict.Values.ToList();
	}
	#endregion

	#region Achievement
	public List<Table.tbl_Achievement> GetAchievementList()
	{
		return AchievementDict.Values.ToList ();
	}
	#endregion

	#region DayMission
	public List<Table.tbl_DayMission> GetDayMissionList()
	{
		return DayMissionDict.Values.ToList ();
	}
	#endregion
	
	#region Rank
	public List<Table.tbl_Ranking> GetRankingList(){
		// Built on the first call and then kept; TableFileLoad does not reset RankingList, so this
		// returns the records read at that first call.
		if (RankingList == null) {
			RankingList = RankingDict.Values.ToList ();
		}
		return RankingList;
	}
	
	#endregion

	//세트보정 테이블
	public Table.tbl_SetOption FindSetOption(int _id)
	{
		if (SetOptionDict.ContainsKey(_id))
		{
			return SetOptionDict[_id];
		}
		
		return null;
	}
	public Table.tbl_ItemTierGrade FindTierGrade(ClientEnum.TierType _tier){
		// The tier enum's integer value is used directly as the tbl_ItemTierGrade id.
		int id = (int)_tier;
		if (ItemTierGradeDict.ContainsKey(id))
		{
			return ItemTierGradeDict[id];
		}
			
		return null;
	}
	//===============================================================================================
	#region Monster
	public Table.tbl_HeroLevel FindHeroLevel(int _level)
	{
		// Searches the level field rather than the key, so ids and levels need not coincide; the
		// first matching row in enumeration order wins.
		foreach(var iter in HeroLevelDict.Values)
		{
			if (iter.level == _level)
			{
				return iter;
			}
		}
		return null;
	}
	//===============================================================================================
	public Table.tbl_MonsterLevel FindMonsterLevel(int _level)
	{
		// Same scan as FindHeroLevel, on the monster level field.
		foreach(var iter in MonsterLevelDict.Values)
		{
			if (iter.level == _level)
			{
				return iter;
			}
		}
		return null;
	}

	public Table.tbl_MonsterBasic FindMonsterBasic(int _id){
		if (MonsterBasicDict.ContainsKey(_id))
		{
			return MonsterBasicDict[_id];
		}
		return null;
	}
		
		
	public Table.tbl_MonsterGrade FindMonsterGrade(int _id)
	{
		if (MonsterGradeDict.ContainsKey(_id))
		{
			return MonsterGradeDict[_id];
		}
		return null;
	}
	#endregion
	#region Item
	public Table.tbl_Item FindItem(int _id){
		if (ItemDict.ContainsKey(_id))
		{
			return ItemDict[_id];
		}
		return null;
	}
			
#endregion
	
	
	#region Skill

	public Table.tbl_SkillBuff FindSkillBuff(int _id){
		if (SkillBuffDict.ContainsKey(_id))
		{
			return SkillBuffDict[_id];
		}
		return null;
	}

	public Table.tbl_HeroSkill FindHeroSkill(int _id){
		if (HeroSkillDict.ContainsKey(_id))
		{
			return HeroSkillDict[_id];
		}
		return null;
	}
	public List<Table.tbl_HeroSkill> GetHeroSkillList(){
		return HeroSkillDict.Values.ToList();
	}

#endregion
	//===============================================================================================

	#region itemNamingGrade
	

	public Table.tbl_ItemNamingGrade FindItemNamingGradeForDifficulty(ClientEnum.GradeType _diff){
		// The GradeType value doubles as the tbl_ItemNamingGrade id.
		if (ItemNamingGradeDict.ContainsKey((int)_diff))
		{
			return ItemNamingGradeDict[(int)_diff];
		}
		return null;
	}
	public Table.tbl_EquipTypeOption FindEquipTypeOptionForEquipType(ClientEnum.EquipmentType _type){
			// Returns the first row whose equipType equals the enum's integer value.
			foreach(var iter in EquipTypeOptionDict.Values)
			{
				if (iter.equipType == (int)_type)
				{
					return iter;
				}
			} 
			return null;
	}
			
	public Table.tbl_EquipRandomOption FindEquipRandomOption(int _level){
			// Matches on optionLevel, not on the id.
			foreach(var iter in EquipRandomOptionDict.Values)
			{
				if (iter.optionLevel == _level)
				{
					return iter;
				}
			} 
			return null;
	}
			
	#endregion

	#region Gamble
	public Table.tbl_GambleBoxItem FindGambleBoxItemForPlayerLevel(int _level){
			foreach(var iter in GambleBoxItemDict.Values)
			{
				// Both bounds are inclusive, so level 15 matches a row with min 11 and max 20. If
				// ranges overlap, the first row enumerated wins.
				if (iter.playerLevel_min <= _level && _level <= iter.playerLevel_max)
				{
					return iter;
				}
			} 
			return null;
	}
	#endregion

	#region Shop
	public Table.tbl_Shop FindShop(int _id)
	{
		foreach(var iter in ShopDict.Values)
		{
			// Compares the record's id field, the same value TableLoader used as the key. The
			// result equals a key lookup, found by scanning.
			if (iter.id == _id)
			{
				return iter;
			}
		} 
		return null;
	}
	public Table.tbl_Shop FindShopForProductID(string _sku)
	{
		foreach(var iter in ShopDict.Values)
		{
			// Exact, case-sensitive comparison of the store sku with productId_AOS.
			if (iter.productId_AOS == _sku)
			{
				return iter;
			}
		}
		return null;
	}
	public List<Table.tbl_Shop> GetShopForCategory(int _category)
	{
		// Builds a new list on each call with every row whose category equals _category.
		List<Table.tbl_Shop> list = new List<Table.tbl_Shop>();
		foreach(var iter in ShopDict.Values)
		{
			if (iter.category == _category)
			{
				list.Add (iter);
			}
		}
		return list;
	}
	public Table.tbl_ShopPackage FindShopPackage(int _id)
	{
		foreach(var iter in ShopPackageDict.Values)
		{
			if (iter.id == _id)
			{
				return iter;
			}
		}
		return null;
	}
	
	//샵 장비 종류수
	public List<decimal> GetShopTierList(){
		// Builds a new list on each call. It walks ItemTierGradeDict.Values like the code that
		// filled TierDropRateList, so the two lists line up by position.
		List<decimal> rateList = new List<decimal>();
		foreach(var iter in ItemTierGradeDict.Values) 
		{
			rateList.Add(iter.shopTierGrade_rate);
		}
		return rateList;
	}
	//샵 세일 정보 읽기
	public Table.tbl_ShopSale FindShopSale(int _deadCount){

			foreach(var iter in ShopSaleDict.Values)
			{
				// Needs an exact dead_count match; there is no range and no nearest fallback.
				if (_deadCount == iter.dead_count)
				{
					return iter;
				}
			} 
			return null;
	}
	//샵 캐쉬리스트
	public List<Table.tbl_ShopSummonItem> GetShopSummonList()
	{
		return ShopSummonList;
	}
		#endregion



}




//모든 테이블은 기본적으로 tbl_base를 상속하고 아이디를 공유한다.
namespace Table
{

 
    /// <summary>
    /// TableLoader reads every table a second time as this type to get id. The id becomes the
    /// dictionary key and must be unique within its table.
    /// </summary>
    [Serializable]
	public class tbl_base  //테이블 모두 id
    {
        
		public int id{ get; set; } //이 아이디는 고유값이다. 

    }


	
	[Serializable]
	public class tbl_Arg : tbl_base 	//전역상수
	{
		/// <summary>
		/// SetArg uses this text as the name of the g_Arg field to assign.
		/// </summary>
		public string arg{ get; set; }//string 키 자체는 int형이 아니므로 자체를 넣어준다. 
		public string name{ get; set; }
		/// <summary>
		/// Stored as text and parsed by SetArg as float or int, according to the target field's
		/// type.
		/// </summary>
		public string value{ get; set; }
					
		//구문론 명사/명사.값...
		//의미론 상수명. 해당 키에 매달린 값의 변경이 가능하다. 
	}

	
	//상세 분포도 정보
	[Serializable]
	public class tbl_OptionList : tbl_base //아이템
	{
		/// <summary>
		/// Cast to ClientEnum.ModType and used as the key of OptionTypeDict, so it must be unique
		/// across rows.
		/// </summary>
		public int type{ get; set; }
		public int viewType{ get; set; }
		public int rareType{ get; set; }
		public int name{ get; set; }
		public string iconName{ get; set; }
	}
	
	[Serializable]
	public class tbl_SetOption : tbl_base //아이템
	{
		public int name{ get; set; }
		public int desc{ get; set; }
		public int set3Option_type{ get; set; }
		public float set3Option_value{ get; set; }
		public int set5Option_type{ get; set; }
		public float set5Option_value{ get; set; }
		public int set7Option_type{ get; set; }
		public float set7Option_value{ get; set; } //기준 최대값
		public string iconName{ get; set; }
	}

	[Serializable]
	public class tbl_HeroJob :tbl_base
	{

		public int jobName{ get; set; }
		public int mainStat{ get; set; }
		public int buyCost{ get; set; }
		public string equipBasicImage{ get; set; }
		public int equip1Type{ get; set; }
		public int equip2Type{ get; set; }
		public int equip3Type{ get; set; }
		public float spd{ get; set; }
		public string hit1FxName{ get; set; }
		public string hit2FxName{ get; set; }
		public string hit3FxName{ get; set; }

		public int pSkill1_id{ get; set; }
		public int aSkill1_id{ get; set; }
		public int aSkill2_id{ get; set; }
		public int aSkill3_id{ get; set; }
		public int potion1_id{ get; set; }
		public int potion2_id{ get; set; }
	}
	
	
	[Serializable]
	public class tbl_HeroSkill :tbl_base
	{
		public int jobType{ get; set; }
		public int skillName{ get; set; }
		public int skillDesc{ get; set; }
		public string skillType{ get; set; }
		public string skillTarget{ get; set; }
		public int buttonSlot{ get; set; }
		public int reqItem_id{ get; set; }
		public int reqItem_value{ get; set; }
		public int reqMp_basic{ get; set; }
		public float reqMp_levelValue1{ get; set; }
		public float reqMp_levelValue2{ get; set; }
		public float dmgRate_basic{ get; set; }
		public float dmgRate_level{ get; set; }
		public float coolTime{ get; set; }
		public int enchantBuff_id{ get; set; }
		public string skillAniName{ get; set; }
		public string hitFxName{ get; set; }
	}
	
	[Serializable]
	public class tbl_SkillBuff :tbl_base
	{
		public int buffName{ get; set; }
		public int buffDesc{ get; set; }
		public string buffTarget{ get; set; }
		public string buffType{ get; set; }
		public float durationTime{ get; set; }
		public int optionType{ get; set; }
				
		public float optionValue1{ get; set; }
		public float optionValue2{ get; set; } //적용량 = 보두스값 + value1+value2 * 각 상성 스킬 레벨.		

		public float maxOptionValue{ get; set; } //-무한 + 제한
									
		public string buffIconName{ get; set; }
		public string buffFxName{ get; set; }		
				
	}
	

	
	//캐릭터 레벨업 정보
	[Serializable]
	public class tbl_HeroLevel : tbl_base
	{
		/// <summary>
		/// Matched by FindHeroLevel instead of id.
		/// </summary>
		public int level{ get; set; }
		public int requireExp{ get; set; }
		public int hp{ get; set; }
		public int hpRecovery{ get; set; }
		public int mp{ get; set; }
		public int mpRecovery{ get; set; }
		public int atk{ get; set; }
		public int def{ get; set; }
		public int defPiercing{ get; set; }
		public float cri{ get; set; }
		public int criDamage{ get; set; }
		public float guard{ get; set; }
		public float guardReduce{ get; set; }
	}
	[Serializable]
	public class tbl_LevelUp :tbl_base
	{
		public int job_id{ get; set; }
		public string type{ get; set; }
		public int category{ get; set; }
		public int sort_Num{ get; set; }
		public int name{ get; set; }
		public int desc{ get; set; }
		public int reqHeroLevel{ get; set; }
		public int limitLevel{ get; set; }
		public int costType{ get; set; }
		public int reqGold_basic{ get; set; }
		public float reqGold_levelValue1{ get; set; }
		public float reqGold_levelValue2{ get; set; }		
		public int optionType{ get; set; }				
		public float optionValue1{ get; set; }
		public float optionValue2{ get; set; }		
		public int skill_id{ get; set; }		
		public string iconResource_name{ get; set; }
		public string bgResource_name{ get; set; }

	}
	[Serializable]
	public class tbl_LevelRevisionRatio :tbl_base
	{
		/// <summary>
		/// levelMin and levelMax are inclusive bounds on monster level minus player level, checked
		/// by FindLevelRevisionRatioForLevel.
		/// </summary>
		public int levelMin{ get; set; }
		public int levelMax{ get; set; }
		public float dmg{ get; set; }
		public float defRatio{ get; set; }
		public float getExp{ get; set; }
		public float getGold{ get; set; }
		public float getGameblePoint{ get; set; }
		public float itemDropRate{ get; set; }		
				
	}

	/// <summary>
	/// The id is used directly as the row index of ElementTable, and each relative_ value fills the
	/// column of the matching ElementType.
	/// </summary>
	[Serializable]
	public class tbl_Element : tbl_base
	{
		public string name{ get; set; }
		public float relative_fire{ get; set; }
		public float relative_ice{ get; set; }
		public float relative_wind{ get; set; }
		public float relative_dark{ get; set; }
		public float relative_light{ get; set; }
	}
	
	
	//몬스터 표
	[Serializable]
	public class tbl_MonsterBasic : tbl_base
	{
		public int monsterName{ get; set; } //몹 상시 이름 

		public float eleDmgRate{ get; set; }//데미지 상한 비율.
		public int eleType{ get; set; }
		public float spdRate{ get; set; }
		public float hpRate{ get; set; }     //hp
		public float hpRecoveryRate{ get; set; }
		public float atkRate{ get; set; }
		public float defRate{ get; set; }
		public float defPiercing{ get; set; }  //방깍(물리)
		public float cri{ get; set; }      //치명타(물리)
		public float criDamage{ get; set; }
		public float guard{ get; set; }     //방어.. 
		public float guardReduce{ get; set; }
		public float rft{ get; set; }      //공제

		public string monsterImgName{ get; set; }

		public string hitFxName{ get; set; }
		public float monsterSize{ get; set; }

		
	}
	
	//몬스터 레벨별 수치
	[Serializable]
	public class tbl_MonsterLevel : tbl_base
	{
		/// <summary>
		/// Matched by FindMonsterLevel instead of id.
		/// </summary>
		public int level{ get; set; }
		public int exp{ get; set; }
		public int gold{ get; set; }
		public int gamblePoint{ get; set; }
		public float spd{ get; set; }
		public int hp{ get; set; }
		public int hpRecovery{ get; set; }
		public int atk{ get; set; }
		public int def{ get; set; }
		public float defPiercing{ get; set; } //방깍(물리)
		public float cri{ get; set; } //치명타(물리)
		public int criDamage{ get; set; }
		public float guard{ get; set; } //방어 
		public float guardReduce{ get; set; }
		public float rft{ get; set; } //공제 

		
	}
}
