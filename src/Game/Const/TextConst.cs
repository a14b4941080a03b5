/*
 * Picks the user interface strings for the device language. InitLanguage reads
 * Application.systemLanguage and calls the matching setter, and that setter fills the six shared
 * static TEXT fields. The fields stay null until InitLanguage or one of the public setters has
 * run, so one of them has to be called before any text is read. Each setter overwrites all six
 * fields, so a later call to another setter switches every string at once. Any language without
 * its own branch gets the English set.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace Game.Const
{
    public class TextConst
    {
        /// <summary>
        /// Going by the English setter, TEXT_1 is the restore purchases label, TEXT_2 the buy
        /// label, TEXT_3 the birth year prompt, TEXT_4 the note beneath that prompt, TEXT_5 the
        /// unlock all label, and TEXT_6 a list of area names. The fields are public and writable,
        /// so any code can replace a string after it is set, and the next setter call replaces all
        /// six again.
        /// </summary>
        public static string TEXT_1;
        public static string TEXT_2;
        public static string TEXT_3;
        public static string TEXT_4;
        public static string TEXT_5;
        public static string TEXT_6;
        
        /// <summary>
        /// The language checks run one at a time and each returns after the first match, so exactly
        /// one setter runs per call. For example, a device set to generic Chinese takes the
        /// simplified branch, while Polish matches no branch and gets the English set.
        /// </summary>
        public static void InitLanguage()
        {
            // The generic Chinese value is treated as simplified Chinese; only ChineseTraditional
            // selects the traditional set.
            if (Application.systemLanguage == SystemLanguage.ChineseSimplified ||
                Application.systemLanguage == SystemLanguage.Chinese)
            {
                InitChineseSimplified();
                // Returning here stops the English fallback at the end of the method from
                // overwriting the strings that were just set.
                return;
            }

            if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
            {
                InitChineseTraditional();
                return;
            }

            // Each remaining check follows the same pattern of one enum value, one setter and an
            // early return, so a new language needs its own branch above the fallback.
            if (Application.systemLanguage == SystemLanguage.Danish)
            {
                InitDanish();
                return;
            }

            if (Application.systemLanguage == SystemLanguage.Dutch)
            {
                InitDutch();
                return;
            }

            if (Application.systemLanguage == SystemLanguage.Finnish)
            {
                InitFinnish();
                return;
            }

            if (Application.systemLanguage == SystemLanguage.French)
            {
                InitFrench();
                return;
            }
            
            if (Application.systemLanguage == SystemLanguage.German)
            {
                InitGerman();
                return;
            }
            
            if (Application.systemLanguage == SystemLanguage.Indonesian)
            {
                InitIndonesian();
                return;
            }
            
            if (Application.systemLanguage == SystemLanguage.Italian)
            {
                InitItalian();
                return;
            }
            
            if (Application.systemLanguage == SystemLanguage.Japanese)
            {
                InitJapanese();
                return;
            }
            
            if (Application.systemLanguage == SystemLanguage.Korean)
            {
                InitKorean();
                return;
            }
            
            if (Application.systemLanguage == SystemLanguage.Portuguese)
            {
                InitPortuguese();
                return;
            }
            
            if (Application.systemLanguage == SystemLanguage.Russian)
            {
                InitRussian();
                return;
            }
            
            if (Application.systemLanguage == SystemLanguage.Spanish)
            {
                InitSpanish();
                return;
            }
            
            if (Application.systemLanguage == SystemLanguage.Swedish)
            {
                InitSwedish();
                return;
            }
            
            if (Application.systemLanguage == SystemLanguage.Turkish)
            {
                InitTurkish();
                return;
            }
            
            // Reached only when no branch above matched, which covers English itself and every
            // unlisted language.
            InitEnglish();
        }

        /// <summary>
        /// The simplified Chinese, traditional Chinese, English and Danish setters are private and
        /// can only be reached through InitLanguage.
        /// </summary>
        private static void InitChineseSimplified()
        {
            TEXT_1 = "恢复购买";
            TEXT_2 = "购买";
            TEXT_3 = "请输入你的出生年份以继续";
            TEXT_4 = "该信息仅用于年龄验证并不会被存储";
            TEXT_5 = "解锁全部";
            // TEXT_6 is one string of area names joined by commas rather than an array. Most
            // language sets use the full-width comma, while the Russian and Swedish sets use ASCII
            // commas, so splitting the string on one kind of comma would not separate the names
            // for every language.
            TEXT_6 = "家，度假区大厅，豪华套房，主题房间，海滩&小岛，观光区";
        }

        /// <summary>
        /// Selected only for ChineseTraditional, with the same six texts written in traditional
        /// characters.
        /// </summary>
        private static void InitChineseTraditional()
        {
            TEXT_1 = "恢復購買";
            TEXT_2 = "購買";
            TEXT_3 = "請輸入你的出生年份以繼續";
            TEXT_4 = "該信息僅用於年齡驗證並不會被存儲";
            TEXT_5 = "解鎖全部";
            TEXT_6 = "家，度假區大廳，豪華套房，主題房間，海灘&小島，觀光區";
        }

        /// <summary>
        /// This is the fallback set, so its strings are what every language without a branch in
        /// InitLanguage shows.
        /// </summary>
        private static void InitEnglish()
        {
            TEXT_1 = "Restore purchases";
            TEXT_2 = "Buy";
            TEXT_3 = "Please verify your year of birth to continue";
            TEXT_4 = "This information is only used for age verification and is never stored";
            TEXT_5 = "Unlock all";
            TEXT_6 = "Home, Holiday Resort Hall，Deluxe Suite，Themed Room，Beach & Island，Sightseeing Area";
        }

        private static void InitDanish()
        {
            TEXT_1 = "Gendan køb";
            TEXT_2 = "Køb";
            TEXT_3 = "Bekræft venligst dit fødselsår for at fortsætte";
            TEXT_4 = "Denne information bruges kun til aldersverificering og opbevares aldrig";
            TEXT_5 = "Lås op alle";
            TEXT_6 = "Hjem，-Feriested Hall，Deluxe suite， Tematiske værelse，Stranden og øer，Turistområde";
        }

        /// <summary>
        /// From this setter on, every setter is public, so other code can force one of these
        /// languages directly without going through InitLanguage.
        /// </summary>
        public static void InitDutch()
        {
            TEXT_1 = "Herstel aankopen";
            TEXT_2 = "Kopen";
            TEXT_3 = "Kies je geboortejaar om verder te gaan";
            TEXT_4 = "De informatie wordt alleen gebruikt om je leeftijd te controleren en wordt niet opgeslagen";
            TEXT_5 = "Ontgrendel alles";
            TEXT_6 = "Thuis，Resort Hal，Deluxe Suite，Thema Kamer，Strand en Eiland，Toeristische attracties";
        }

        public static void InitFinnish()
        {
            TEXT_1 = "Restore purchases";
            TEXT_2 = "Buy";
            TEXT_3 = "Jatka vahvistamalla syntymävuotesi";
            TEXT_4 = "Tätä tietoa käytetään ainoastaan iän varmistamiseen| eikä sitä tallenneta";
            TEXT_5 = "Avaa kaikki";
            TEXT_6 = "Koti，Lomakeskus Hall，Deluxe Suite，Teema huone，Ranta & Island，Turistialueella";
        }
        
        public static void InitFrench()
        {
            TEXT_1 = "Restaurer les achats intégrés";
            TEXT_2 = "Acheter";
            TEXT_3 = "Veuillez vérifier votre année de naissance pour continuer";
            TEXT_4 = "Cette information est uniquement utilisée pour la vérification de l'âge et elle n'est jamais stockée";
            TEXT_5 = "Débloquer tout";
            TEXT_6 = "Accueil，Hôtel de villégiature，Suite Deluxe，Salle thématique，Plage & îlot，Touristique zone";
        }
        
        public static void InitGerman()
        {
            TEXT_1 = "Käufe wiederherst";
            TEXT_2 = "Kaufen";
            TEXT_3 = "Bitte bestätigen sie ihr Geburtsjahr zum Fortfahren";
            TEXT_4 = "Diese Daten werden nur zur Verifikation genutzt und niemals gespeichert";
            TEXT_5 = "Schalte alle frei";
            TEXT_6 = "Zuhause，Holiday Resort Hall，Deluxe Suite，Themenzimmer，Strand & Insel:，Besichtigungsbereich";
        }
        
        public static void InitIndonesian()
        {
            TEXT_1 = "Pulihkan Pembelian";
            TEXT_2 = "Beli";
            TEXT_3 = "Mohon verifikasikan tahun kelahiran Anda untuk melanjutkan";
            TEXT_4 = "Informasi ini hanya digunakan untuk verifikasi usia dan tidak akan disimpan";
            TEXT_5 = "Buka kunci semua";
            TEXT_6 = "Rumah，Lobi Resor Liburan，Kamar Deluxe Suite，Ruang Bertema，Pantai & Pulau，Area Melihat-lihat";
        }
        
        public static void InitItalian()
        {
            TEXT_1 = "Ripristina acquisti";
            TEXT_2 = "Acquista";
            TEXT_3 = "Per continuare| verifica il tuo anno di nascita";
            TEXT_4 = "Questa informazione viene utilizzata solo per la verifica dell'età e non viene mai memorizzata";
            TEXT_5 = "Sblocca tutto";
            TEXT_6 = "Casa，Hall dell’Holiday Resort:，Suite Extralusso，Stanza a Tema:，Spiaggia & Isola，Area Panoramica";
        }
        
        public static void InitJapanese()
        {
            TEXT_1 = "購入を復元";
            TEXT_2 = "購入";
            TEXT_3 = "続行するには、生まれたとしを にんしょうする必要があります";
            TEXT_4 = "この情報はねんれいにんしょう目的のみで使用され、保存されることはありません";
            TEXT_5 = "すべてのロックを解除する";
            TEXT_6 = "家，ホリデーリゾートホール，デラックススイートルーム，テーマルーム，ビーチ＆アイランド，観光エリア";
        }
        
        public static void InitKorean()
        {
            TEXT_1 = "구매 복원";
            TEXT_2 = "구매";
            TEXT_3 = "Please verify your year of birth to continue";
            TEXT_4 = "This information is only used for age verification and is never stored";
            TEXT_5 = "모두 잠금 해제";
            TEXT_6 = "집，홀리데이 리조트 홀，스위트 룸，테마객실，해변과섬，관광지역";
        }
        
        public static void InitPortuguese()
        {
            TEXT_1 = "Restaurar compras";
            TEXT_2 = "Comprar";
            TEXT_3 = "Favor verificar o seu ano de nascimento para continuar";
            TEXT_4 = "Esta informação é utilizada apenas para verificar a sua idade e nunca é guardada";
            TEXT_5 = "Desbloquear todos";
            TEXT_6 = "Casa，Salão do Resort de Férias，Suíte Deluxe，Quarto Temático，Praia e Ilha，Área de Turismo";
        }
        
        public static void InitRussian()
        {
            TEXT_1 = "Восстановить покупки";
            TEXT_2 = "Купить";
            TEXT_3 = "Для продолжения укажите свой год рождения";
            TEXT_4 = "Данная информация используется для проверки возраста и не сохраняется нами";
            TEXT_5 = "Разблокировать все";
            TEXT_6 = "Главная, курорт, отель, пляж, обзорная площадь";
        }
        
        public static void InitSpanish()
        {
            TEXT_1 = "Restaurar compras";
            TEXT_2 = "Comprar";
            TEXT_3 = "Indica tu año de nacimiento para poder continuar";
            TEXT_4 = "Esta información es utilizada únicamente para comprobar la edad";
            TEXT_5 = "Desbloquear todo";
            TEXT_6 = "Casa，Salón del resort de vacaciones，Suite de lujo，Habitación temática，Playa e isla，Zona turística";
        }
        
        public static void InitSwedish()
        {
            TEXT_1 = "Återställ köp";
            TEXT_2 = "Köp";
            TEXT_3 = "Vänligen bekräfta ditt födelseår för att fortsätta";
            TEXT_4 = "Denna uppgift används endast för åldersverifiering och lagras aldrig";
            TEXT_5 = "Unlock all";
            TEXT_6 = "Hem, Holiday Resort Hall, Deluxe Suite, Themed Room, Beach & Island, Sightseeing Area";
        }

        public static void InitTurkish()
        {
            TEXT_1 = "Satın Alınanı Yükle";
            TEXT_2 = "Satın Al";
            TEXT_3 = "Devam etmek için lütfen doğum tarihini gir";
            TEXT_4 = "Bu bilgi sadece yaş onayı için kullanılmaktadır ve asla kaydedilmez";
            TEXT_5 = "Tümünü aç";
            TEXT_6 = "Ev，TatilKöyüSalonu，Deluxe Süit，TemalıOda，Plaj& Ada，GeziNoktası";
        }
    }
}
