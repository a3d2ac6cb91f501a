public enum ZoomState { NONE, Enable, Disable, Reset };

public enum States_t {	NONE,

						// Ch2
						LEFT_WIN = 1000,
						RIGHT_WIN,
						BOTH_WIN,
						ROWONE_CORRECT,
						ROWTWO_CORRECT,
						ROWTHREE_CORRECT,
						ROWFOUR_CORRECT,
						ROWFIVE_CORRECT,

						
						// ch22
						CH22_GEAR00_PLACED,
						CH22_GEAR01_PLACED,
						CH22_GEAR02_PLACED,
						CH22_GEAR03_PLACED,
						CH22_GEAR04_PLACED,
						CH22_GEAR05_PLACED,
						CH22_GEAR06_PLACED,
						CH22_GEAR07_PLACED,
						CH22_GEAR08_PLACED,
						CH22_GEAR09_PLACED,
						
						// Ch18
						CH18_STAGE1_COMPLETE,
						CH18_STAGE2_COMPLETE,
						CH18_STAGE3_COMPLETE,
						
						// Ch 20
						CH20_Button01,
						CH20_Button02,
						CH20_Button03,
						CH20_Button04,
						CH20_Button05,
						CH20_Button06,
						CH20_PEG01, 
						CH20_PEG02, 
						CH20_PEG03,

						// Ch 26
						CH26_LEVEL1,
						CH26_LEVEL2,
						CH26_LEVEL3,
						CH26_LEVEL4,
						CH26_LEVEL5,

						// Ch 22
						CH22_DOOR_OPEN,
						CH22_TO_PUZZLE,
						CH22_GEAR1_PLACED,
						CH22_GEAR2_PLACED,
						CH22_GEAR3_PLACED,
						CH22_GEAR4_PLACED,
						
						// Ch 15
						CH15_DOOR_OPEN,
						
						// Ch 13
						CH13_ENGINE_PUZZLE_OPEN,
						CH13_CAVE_OPEN,
						CH13_SIMON_OPEN, 
						
						// Ch 5
						CH5_SNAKES_OPEN, 
						
						// Ch 1
						CH1_KEY1, 
						CH1_KEY2, 
						CH1_KEY3, 
						CH1_KEY4, 
						CH1_KEY5, 
						CH1_OPEN_PUZZLE, 
						
						// journal
						JOURNAL1, 
						JOURNAL2, 
						JOURNAL3, 
						JOURNAL4, 
						JOURNAL5, 
						JOURNAL6, 
						JOURNAL7, 
						JOURNAL8, 
						JOURNAL9, 
						JOURNAL10,
						JOURNAL11,
						JOURNAL12,
						JOURNAL13,
						JOURNAL14,
						JOURNAL15,
						JOURNAL16,
						JOURNAL17,
						JOURNAL18,
						JOURNAL19,
						JOURNAL20,
						JOURNAL21,
						JOURNAL22,
						JOURNAL23,
						JOURNAL24,
						JOURNAL25,
						JOURNAL26,
						JOURNAL27,
						JOURNAL28,
						JOURNAL29,
						JOURNAL30,
						JOURNAL31,
						JOURNAL32,
						JOURNAL33,
						JOURNAL34,
						JOURNAL35,
						JOURNAL36,
						JOURNAL37,
						JOURNAL38,
						JOURNAL39,
						JOURNAL40,
						
						// completed notebook chapters
						CH1_OFFICE_COMPLETE,
						CH1_STUDY_COMPLETE,
						CH1_SAFE_COMPLETE,
						CH1_ALL_COMPLETE,

						CH3_BAZAAR_COMPLETE,
						CH3_OTW_COMPLETE,
						CH3_PROF_COMPLETE,
						CH3_ALL_COMPLETE,

						CH5_OTW_COMPLETE,
						CH5_PROF_COMPLETE,
						CH5_CHARM_COMPLETE,
						CH5_ALL_COMPLETE,

						CH7_AIRPLANE_COMPLETE,
						CH7_AE_COMPLETE,
						CH7_AV_COMPLETE,
						CH7_ALL_COMPLETE,

						CH8_AR_COMPLETE,
						CH8_AJ_COMPLETE,
						CH8_AJC_COMPLETE,
						CH8_ALL_COMPLETE,

						CH11_CAMP_COMPLETE,
						CH11_NM_COMPLETE,
						CH11_ALL_COMPLETE,

						CH13_TW_COMPLETE,
						CH13_ENGINE_COMPLETE,
						CH13_CANYON_COMPLETE,
						CH13_BC_COMPLETE,
						CH13_SIMON_COMPLETE,
						CH13_ALL_COMPLETE,

						CH14_TEMP1_COMPLETE,
						CH14_TEMP2_COMPLETE,
						CH14_TEMP3_COMPLETE,
						CH14_ALL_COMPLETE,

						CH15_GT_COMPLETE,
						CH15_MD_COMPLETE,
						CH15_GH_COMPLETE,
						CH15_ALL_COMPLETE,

						CH19_WS1_COMPLETE,
						CH19_WS2_COMPLETE,
						CH19_WS3_COMPLETE,
						CH19_ALL_COMPLETE,

						CH22_GF_COMPLETE,
						CH22_GI_COMPLETE,
						CH22_GD_COMPLETE,
						CH22_RGS_COMPLETE,
						CH22_ALL_COMPLETE,

						CH24_LWC_COMPLETE,
						CH24_LTI_COMPLETE,
						CH24_PIPES_COMPLETE,
						CH24_LWF_COMPLETE,
						CH24_LAVA_COMPLETE,
						CH24_ALL_COMPLETE,
						
						CH26_ER1_COMPLETE,
						CH26_ER2_COMPLETE,
						CH26_ER3_COMPLETE,
						CH26_EC_COMPLETE,
						CH26_ALL_COMPLETE,
						
						Ch27_TREE_SCENE,
						CH27_LEFT_SIDE,
						CH27_RIGHT_SIDE,
						
						// ch01
						CH01_BUGHINTUSED,
						CH01_HINT01,
						CH01_HINT02,
						CH01_READYFORHINT01,
						CH01_USEDGASCAN,
						CH01_USEDLIGHTBULB,
						No_Need_For_This_State
						
					};
					
public enum StringAction_t { NONE, pickup, look, look1, look2, not_enough_to_drop, hint};

public enum GlobalStrings_t {NONE};

public enum Scene_Items_t {	NONE,
							PASSPORT = 1000
						  };

// Put new items at the end, since they were initially 
// stored as ints, which means that the order is important.
public enum Inventory_Items_t {	NONE,
								DRAWER_KEY = 1000,
								SCISSORS, 
								TOILET_BRUSH, 
								GOLD_KEY1,
								GOLD_KEY2, 
								GOLD_KEY3, 
								GOLD_KEY4, 
								GOLD_KEY5, 
								GOPHER_FOOD,
								WATERING_CAN, 
								KEY,
								STEAK, 
								STATUE_KEY, 
								FISHING_GEAR, 
								FISH_ON_LINE, 
								MATCHES, 
								FIREWOOD,
								CORKSCREW,
								GAS_CAN,
								PLANK, 
								HAMMER,
								LIGHTBULB,
								OARS,
								BOLT_CUTTERS,
								BANANAS,
								TEMPLE_KEY,
								SLEDGE_HAMMER,
								GEM,
								MAGIC_BOTTLE, 
								
								// ch5
								CH5_SNAKECHARMER_ACCORDION, 
								CH5_SNAKECHARMER_PURPLETHING, 
								CH5_SNAKECHARMER_DRUM,
								CH5_SNAKECHARMER_PIANO,
								CH5_SNAKECHARMER_FLUTE,
								CH5_SNAKECHARMER_TRUMPET,
								
								// ch13
								CH13_ENGINE_BAR1,
								CH13_ENGINE_BAR2, 
								CH13_ENGINE_BAR3, 
								CH13_ENGINE_BAR4, 
								CH13_ENGINE_BAR5,
								
							 	// ch22
								CH22_PUZGEAR00,
								CH22_PUZGEAR01,
								CH22_PUZGEAR02, 
								CH22_PUZGEAR03,
								CH22_PUZGEAR04,
								CH22_PUZGEAR05,
								CH22_PUZGEAR06,
								CH22_PUZGEAR07,
								CH22_PUZGEAR08,
								CH22_PUZGEAR09,
								
								// ch9
								CH9_BIGMONKEY,
								CH9_MEDIUMMONKEY, 
								CH9_SMALLMONKEY,
								
								// ch26
								CH26_CROWBAR,
								CH26_GLOWING_CONTAINER,
								CH26_CONTAINER,
								CH26_SLINGSHOT,
								CH26_RING,
								CH26_LEVER,
								
								// ch25
								CH25_CROWBAR, 
								
								// ch24
								CH24_PULLEY,
								CH24_PUMP_HANDLE,
								
								// ch23
								CH23_TEAPOT,
								
								// ch22
								CH22_WEIGHT, 
								CH22_GEAR1, 
								CH22_GEAR2, 
								CH22_GEAR3,
								CH22_GEAR4, 
								CH22_KEY,
								
								// note book items
								CH26_BEETLESYMBOL_0,
								CH26_BEETLESYMBOL_1,
								CH26_BEETLESYMBOL_2,
								CH26_BEETLESYMBOL_3,
								CH26_BEETLESYMBOL_4,
								CH26_BEETLESYMBOL_5,
								CH26_BEETLESYMBOL_6,
								CH26_BEETLESYMBOL_7,
								CH26_BEETLESYMBOL_8
						}			

public enum Dressup_Items_t {NONE};

#if UNITY_ANDROID
	public enum Platform_t { NONE, Google_Free, Google_Full, Amazon_Free, Amazon_Full, Nook_Free, Nook_Full}
#elif UNITY_IOS
	public enum Platform_t { NONE, Apple_Free, Apple_Full}
#else
	public enum Platform_t { NONE }
#endif
enum PlayMode { Normal, TimeMode, HardMode }
