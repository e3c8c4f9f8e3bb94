-- Local LMIS database (GAPS.md §7 "Local LMIS DB"), T-SQL as the SQL Server stand-in reads it.
-- Only the table names and m_step2.enabled are known from the code; the other columns are placeholders
-- that the desktop CSVs (LMIS出力\*.csv) must also carry.
create table m_step2 (step_code nvarchar(50), step_name nvarchar(200), enabled nvarchar(10));
create table m_lmis_user (user_code nvarchar(50), user_name nvarchar(200));
create table m_company (company_code nvarchar(50), company_name nvarchar(200));
create table m_company_person (person_code nvarchar(50), company_code nvarchar(50), person_name nvarchar(200));
create table t_incident (incident_code nvarchar(50), subject nvarchar(400));
create table t_event (event_code nvarchar(50), subject nvarchar(400));
