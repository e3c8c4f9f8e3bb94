-- Local JalleLio database (GAPS.md §7 "Local JalleLio DB"), T-SQL as the SQL Server stand-in reads it.
-- The tables t_cint<nnnn> and views lv_t_cint<nnnn> depend on the CI-NET message kind and are not here.
create table 自社M (
  自社CD nvarchar(10) not null primary key,
  自社名 nvarchar(100),
  証明書MID int,
  自社代表者氏名 nchar(30),
  受信サーバー nvarchar(100),
  受信ポート int,
  送信サーバー nvarchar(100),
  送信ポート int,
  メールアカウント nvarchar(100),
  メールパスワード nvarchar(200),
  自社メールアドレス nvarchar(200),
  SMTP認証 smallint,
  SMTPユーザID nvarchar(100),
  SMTPパスワード nvarchar(200)
);
create table 自社担当者M (
  自社担当者MID int not null primary key,
  自社CD nvarchar(10),
  自社決裁者名 nchar(30),
  自社担当者名 nchar(30),
  担当者パスワード nchar(100),
  自社担当部署名 nchar(50),
  自社担当郵便番号 nchar(10),
  自社担当住所 nchar(100),
  自社担当電話番号 nchar(20),
  自社担当FAX番号 nchar(20)
);
create table 証明書M (
  証明書MID int not null primary key,
  パスフレーズ nchar(100),
  シリアルナンバー nchar(100),
  更新日 datetime,
  更新操作者 nvarchar(50),
  更新画面ID nvarchar(50),
  表示No int,
  証明書タイプ smallint,
  証明書発行機関 nvarchar(1000),
  所有者 nvarchar(128),
  証明書フィンガプリント nvarchar(100),
  開始有効期限 nvarchar(30),
  終了有効期限 nvarchar(30),
  備考 nvarchar(200)
);
create table 他社M (
  更新日 datetime,
  更新操作者 nvarchar(50),
  更新画面ID nvarchar(50),
  更新カウンタ smallint,
  削除区分 nchar(1),
  表示No int,
  CensNo nvarchar(7),
  他社CD nvarchar(10) not null primary key,
  他社CD2 nvarchar(10),
  他社証明書標準企業CD nvarchar(50),
  他社名 nvarchar(100),
  他社代表者氏名 nchar(30),
  証明書MID int,
  他社メールアドレス nvarchar(200),
  他社証明書メールアドレス nvarchar(200),
  他社転送先メールアドレス１ nvarchar(200),
  他社転送先メールアドレス２ nvarchar(200),
  他社転送先メールアドレス３ nvarchar(200),
  会社一覧表示フラグ nchar(1),
  BPID nchar(16),
  建設業許可区分 nvarchar(50),
  建設業許可日 nvarchar(50),
  備考 nvarchar(200),
  請求算定方式CD nvarchar(10)
);
create table ID管理 (
  IDカウンタ int,
  テーブル名称 nvarchar(50)
);
create table t_mail_overview (
  mail_overview_id bigint identity(1,1) primary key,
  start_date datetime,
  end_date datetime,
  mail_count int,
  ci_net_count int,
  ci_net_retry_count int
);
create table t_mail_breakdown (
  mail_id bigint identity(1,1) primary key,
  mail_overview_id bigint,
  send_recv_type bit,
  ci_net bit,
  mail_index bigint,
  full_text ntext,
  size bigint,
  header ntext,
  [from] nvarchar(1000),
  [to] nvarchar(1000),
  [date] datetime,
  subject nvarchar(1000),
  mime nvarchar(100),
  content ntext
);
create table t_ci_net_mail_info (
  ci_net_mail_info_id bigint identity(1,1) primary key,
  mail_id bigint,
  x1 nvarchar(400), x2 nvarchar(400), x3 nvarchar(400), x4 nvarchar(400), x5 nvarchar(400), x9 nvarchar(400),
  x1006 nvarchar(400), x1007 nvarchar(400), x1300 nvarchar(400), x1008 nvarchar(400), x1013 nvarchar(400),
  x1024 nvarchar(400), x1045 nvarchar(400), x1052 nvarchar(400), x1053 nvarchar(400), x1088 nvarchar(400),
  x1089 nvarchar(400), x1090 nvarchar(400), x1096 nvarchar(400), x1097 nvarchar(400), x1092 nvarchar(400),
  x1385 nvarchar(400), x1093 nvarchar(400), x1094 nvarchar(400), x1098 nvarchar(400), x1099 nvarchar(400)
);
create table t_ci_net_mail_attach (
  ci_net_mail_info_id bigint,
  file_name nvarchar(260),
  file_data image
);
create table t_ci_net_clear_signature (
  ci_net_mail_info_id bigint,
  clear_signature_data ntext
);
