-- The database Obnolin ships beside Obnolin.exe (dt.s3db); the build makes it from this file.
-- BOOLEAN and DATETIME columns come back to the readers as bool and DateTime.
create table feeds (
  id integer primary key autoincrement,
  url text unique,
  name text,
  backgrounds integer default 0,
  lastFetched datetime,
  use boolean default 1,
  priority integer default 0,
  isFetching boolean default 0
);

create table backgrounds (
  id integer primary key,
  sourceurl text unique,
  feed text,
  title text default '',
  uploaddate datetime not null default current_timestamp,
  lastseendate datetime,
  author text default '',
  rating float default 0,
  myrating integer default 0,
  artisturl text default '',
  credit text default '',
  role text default '',
  thumbnail text default '',
  flip boolean default 0,
  cachepath text default '',
  next_id integer default 0
);

create table statistics (
  id integer primary key autoincrement,
  background_id integer,
  url text,
  display_date datetime,
  duration integer default 0,
  uploaded integer default 0
);

create table selections (
  id integer primary key autoincrement,
  background_id integer
);
