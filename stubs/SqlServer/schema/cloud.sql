-- Cloud JalleLio database (GAPS.md §7 "Cloud DB"), T-SQL as the SQL Server stand-in reads it.
create table m_user (
  censno nvarchar(7) not null primary key,
  user_company_code nvarchar(20)
);
create table m_root_group (
  root_group_code int identity(1,1) primary key,
  cert_root_publickey_algorithm nvarchar(100),
  cert_root_issuer nvarchar(200),
  cert_root_issuer_all nvarchar(1000)
);
create table m_cert (
  cert_code int identity(1,1) primary key,
  cert_company_code nvarchar(50),
  cert_company_name nvarchar(200),
  cert_mail_address nvarchar(200),
  cert_publickey_size int,
  cert_publickey_algorithm nvarchar(100),
  cert_houjin_bangou nvarchar(20),
  cert_duties_authority nvarchar(200),
  cert_issuer nvarchar(200),
  cert_serial_number nvarchar(100),
  cert_thumbprint nvarchar(100),
  cert_valid_from nvarchar(30),
  cert_valid_to nvarchar(30),
  cert_data image,
  root_group_code int null
);
create table m_cert_root (
  root_group_code int not null,
  cert_root_priority int not null,
  cert_root_thumbprint nvarchar(100),
  cert_root_valid_from nvarchar(30),
  cert_root_valid_to nvarchar(30),
  cert_root_data image,
  primary key (root_group_code, cert_root_priority)
);
create table m_cert_private (
  cert_private_code int identity(1,1) primary key,
  cert_code int,
  cert_private_data image
);
create table t_run_log (
  run_log_id bigint identity(1,1) primary key,
  censno nvarchar(7),
  start_time datetime,
  end_time datetime,
  execute_assembly nvarchar(260),
  jallelio_version nvarchar(50),
  assembly_version nvarchar(50),
  uuid nvarchar(50),
  os_name nvarchar(200),
  os_bit nvarchar(10),
  cpu_name nvarchar(200),
  total_visible_memory bigint,
  total_virtual_memory bigint,
  computer_name nvarchar(100),
  pc_maker nvarchar(100),
  pc_model nvarchar(100),
  pc_identifyingnumber nvarchar(100),
  local_ip nvarchar(200),
  obmelio_address nvarchar(200),
  ethernet_speed bigint,
  global_ip nvarchar(50),
  global_ip_host_name nvarchar(200)
);
create table t_notification_log (
  notification_log_id bigint identity(1,1) primary key,
  run_log_id bigint,
  notification_code int,
  notification_content nvarchar(4000)
);
create table t_db_log (
  db_log_id bigint identity(1,1) primary key,
  updated_by nvarchar(100),
  instruction nvarchar(10),
  table_name nvarchar(100),
  created datetime default getdate()
);
create table t_db_pk_log (
  db_log_id bigint,
  column_name nvarchar(100),
  pk_value nvarchar(400)
);
create table t_db_image_log (
  db_log_id bigint,
  column_name nvarchar(100),
  image_value image
);
create table t_db_ntext_log (
  db_log_id bigint,
  column_name nvarchar(100),
  ntext_value ntext
);
